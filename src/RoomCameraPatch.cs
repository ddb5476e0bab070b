/*
 * Records every newly constructed room camera in MouseController so that the weapon hook can
 * convert the mouse position into room coordinates.
 */
namespace AimAnywhere
{
    internal static class RoomCameraPatch
    {
        public static void Apply()
        {
            On.RoomCamera.ctor += CameraCtorPatch;
        }


        private static void CameraCtorPatch(On.RoomCamera.orig_ctor orig, RoomCamera camera, RainWorldGame game, int cameraNumber)
        {
            orig.Invoke(camera, game, cameraNumber);

            MouseController._currentRoomCamera = camera;


        }
    }
}
