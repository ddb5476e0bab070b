/*
 * Holds the room camera most recently recorded by the camera hook.
 */
namespace AimAnywhere
{
    public static class MouseController
    {

        public static RoomCamera _currentRoomCamera;
    }
}
