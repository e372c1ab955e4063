/*
 * Extension methods that reach the Cinemachine virtual camera driven by a Unity camera's
 * CinemachineBrain, either to move it or to read its 2D confiner; both lookups return null when
 * the camera has no brain.
 */
using Cinemachine;
using UnityEngine;

namespace NEON.Game.Cameras
{
    public static class CameraExtensions
    {
        public static void SetCinemachinePosition(this Camera camera, Vector3 pos)
        {
            var c = camera.GetCinemachineCamera() as CinemachineVirtualCameraBase;
            // Clearing PreviousStateIsValid makes the virtual camera snap to the new position on
            // its next update instead of damping from its previous state.
            c.PreviousStateIsValid = false;
            c.VirtualCameraGameObject.transform.position = pos;
        }
        public static ICinemachineCamera GetCinemachineCamera(this Camera camera)
        {
            var brain = camera.GetComponent<CinemachineBrain>();
            if (brain == null)
                return null;
            return brain.ActiveVirtualCamera;
        }
        public static CinemachineConfiner2D GetCinemachineConfiner2D(this Camera camera)
        {
            var c = camera.GetCinemachineCamera();
            if (c == null)
                return null;
            return c.VirtualCameraGameObject.GetComponent<CinemachineConfiner2D>();
        }
    }
}
