/*
 * Keeps a UI button icon over a world-space target. Setting a target shows the icon, each Update
 * moves it to the target's screen position through the main camera, and removing the target hides
 * it.
 */
using UnityEngine;

public class InteractIcon : MonoBehaviour
{
    public static InteractIcon Instance;

    [Header("Reference")]
    [SerializeField] Transform buttonIcon;
    Transform currentTarget = null;

    public void SetCurrentTarget(Transform target)
    {
        currentTarget = target;
        buttonIcon.gameObject.SetActive(true);
    }

    public void RemoveCurrentTarget()
    {
        currentTarget = null;
        buttonIcon.gameObject.SetActive(false);
    }

    void Update()
    {
        if(currentTarget != null)
        {
            Track();
        }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this);
        }

        buttonIcon.gameObject.SetActive(false);
    }

    void Track()
    {
        // The pixel coordinates from WorldToScreenPoint are assigned directly as the icon's
        // position.
        buttonIcon.transform.position = Camera.main.WorldToScreenPoint(currentTarget.position);
    }
}
