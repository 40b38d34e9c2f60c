/*
 * Wraps a Cinemachine virtual camera so other scripts can swap its follow target, switch its 2D
 * confiner on or off, and tween its orthographic lens size. Each tween runs over half a second
 * with an OutCirc ease. Awake records the starting lens size so ResetLensSize can tween back to it
 * later.
 */
using UnityEngine;
using Cinemachine;
using DG.Tweening;

public class CameraController : MonoBehaviour
{
    public static CameraController Instance;

    [Header("Reference")]
    [SerializeField] CinemachineVirtualCamera cinemachineVirtualCamera;
    [SerializeField] CinemachineConfiner2D cinemachineConfiner2D;

    /// <summary>
    /// Captured once in Awake from the camera's initial orthographic size, and used as the target
    /// of ResetLensSize.
    /// </summary>
    float defaultLensSize;

    public void ChangeCameraTarget(Transform target)
    {
        cinemachineVirtualCamera.Follow = target;
    }

    public void ChangeLensSize(float lensSize)
    {
        // The getter and setter lambdas read and write the lens field directly, so the tween
        // starts from whatever size the camera has at call time.
        DOTween.To(() => cinemachineVirtualCamera.m_Lens.OrthographicSize, 
                   (float x) => cinemachineVirtualCamera.m_Lens.OrthographicSize = x, 
                   lensSize, 0.5f)
               .SetEase(Ease.OutCirc);
    }

    public void ResetLensSize()
    {
        DOTween.To(() => cinemachineVirtualCamera.m_Lens.OrthographicSize, 
                   (float x) => cinemachineVirtualCamera.m_Lens.OrthographicSize = x, 
                   defaultLensSize, 0.5f)
               .SetEase(Ease.OutCirc);
    }

    public void EnableCameraConfiner()
    {
        cinemachineConfiner2D.enabled = true;
    }

    public void DisableCameraConfiner()
    {
        cinemachineConfiner2D.enabled = false;
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if(Instance != this)
        {
            Destroy(this);
        }

        defaultLensSize = cinemachineVirtualCamera.m_Lens.OrthographicSize;
    }
}
