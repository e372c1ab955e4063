// Stand-in for Cinemachine (camera plug-in): the brain, virtual camera base and 2D confiner as plain components.
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        GameObject VirtualCameraGameObject { get; }
    }

    // concrete here (abstract in Cinemachine) so a host can place one
    public class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public bool PreviousStateIsValid { get; set; }
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
    }

    // host: ActiveVirtualCamera is set by the host (no priority blending)
    public class CinemachineBrain : MonoBehaviour
    {
        public ICinemachineCamera ActiveVirtualCamera { get; set; }
    }

    public class CinemachineConfiner2D : MonoBehaviour
    {
    }
}
