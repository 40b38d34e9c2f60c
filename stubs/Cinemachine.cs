// Small working replacement of Cinemachine, with only what the game's scripts use: a virtual
// camera that each frame puts the main camera on its Follow target and gives it its lens size,
// and a 2D confiner that is only turned on and off.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        public LensSettings m_Lens;

        void LateUpdate()
        {
            Transform camera = Camera.main.transform;
            if (Follow != null) camera.position = new Vector3(Follow.position.x, Follow.position.y, camera.position.z);
            Camera.main.orthographicSize = m_Lens.OrthographicSize;
        }
    }

    public class CinemachineConfiner2D : Behaviour { }
}
