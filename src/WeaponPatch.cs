/*
 * Takes over weapon throws made by players and can send the weapon toward the mouse. For
 * non-player throwers the original method runs unchanged. For players the hook sets the thrown
 * state itself, then chooses the game-style directional velocity or a mouse-aimed velocity based
 * on the shared defaultThrow flag, which the input patch writes and disableAim forces on.
 */
namespace AimAnywhere
{
    using RWCustom;
    using UnityEngine;

    internal static class WeaponPatch
    {

        /// <summary>
        /// Written by PlayerInputPCPatch and read here.
        /// </summary>
        public static bool defaultThrow;
        public static void Apply()
        {
            On.Weapon.Thrown += WeaponThrownPatch;
        }


        /// <summary>
        /// For player throws the original method is never called, so every thrown-state field is
        /// set here instead.
        /// </summary>
        private static void WeaponThrownPatch(On.Weapon.orig_Thrown orig, Weapon weapon, Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, IntVector2 throwDir, float frc, bool eu)
        {
            if (thrownBy is Player)
            {
                weapon.thrownBy = thrownBy;
                weapon.thrownPos = thrownPos;
                weapon.throwDir = throwDir;
                weapon.firstFrameTraceFromPos = firstFrameTraceFromPos;
                weapon.changeDirCounter = 3;
                weapon.ChangeOverlap(true);
                weapon.firstChunk.MoveFromOutsideMyUpdate(eu, thrownPos);

              
                
                // Adds the camera position of camera 0 to the screen mouse position to get the aim
                // point in room coordinates.
                var point = new Vector2(Futile.mousePosition.x + MouseController._currentRoomCamera.room.game.cameras[0].pos.x,
                    Futile.mousePosition.y + MouseController._currentRoomCamera.room.game.cameras[0].pos.y);
              
                var toPoint = point - thrownPos;
                // The vector is capped at 0.03 and then scaled, so its length is at most 0.3; for
                // example, a target 100 units to the right gives (0.3, 0).
                Vector2 aimDir = Vector2.ClampMagnitude(toPoint, 0.03f) * 10f;
                if (AimMod.aimOptions.disableAim.Value)
                {
                    // This keeps defaultThrow true in the static flag after the throw, until input
                    // code writes it again.
                    defaultThrow = true;
                } 
                if (defaultThrow)
                {
                    if (throwDir.x != 0)
                    {
                        weapon.firstChunk.vel.y = thrownBy.mainBodyChunk.vel.y * 0.5f;
                        weapon.firstChunk.vel.x = thrownBy.mainBodyChunk.vel.x * 0.2f;
                        // A horizontal throw reaches 40 times frc, plus 20 percent of the
                        // thrower's horizontal velocity.
                        weapon.firstChunk.vel.x += throwDir.x * 40f * frc;
                        weapon.firstChunk.vel.y += ((weapon is Spear) ? 1.5f : 3f);
                    }
                    else
                    {
                        if (throwDir.y == 0)
                        {
                            // When there is no throw direction, the weapon is dropped as free and
                            // the thrown-mode setup below is skipped.
                            weapon.ChangeMode(Weapon.Mode.Free);
                            return;
                        }
                        weapon.firstChunk.vel.x = thrownBy.mainBodyChunk.vel.x * 0.5f;
                        weapon.firstChunk.vel.y = throwDir.y * 40f * frc;
                    }
                    weapon.setRotation = throwDir.ToVector2();

                }
                else
                {
                    if (throwDir.x != 0)
                    {
                        foreach (var body in weapon.bodyChunks)
                        {
                            // Each chunk starts just ahead of the thrower's body; the example aim
                            // vector (0.3, 0) gives a velocity of (48, 0).
                            body.pos = thrownBy.mainBodyChunk.pos + aimDir;
                            body.vel = aimDir * 160f;
                        }
                    }
                    else
                    {
                        // Vertical throws ignore the mouse and use the same formula as default
                        // aim.
                        if (throwDir.y == 0)
                        {
                            weapon.ChangeMode(Weapon.Mode.Free);
                            return;
                        }
                        weapon.firstChunk.vel.x = thrownBy.mainBodyChunk.vel.x * 0.5f;
                        weapon.firstChunk.vel.y = throwDir.y * 40f * frc;
                    }
                    weapon.setRotation = aimDir;

                }

                // A full-force throw sets the exit speed to 0; otherwise it is frc times 20,
                // capped by exitThrownModeSpeed, so an frc of 0.5 gives at most 10.
                if (frc >= 1f)
                {
                    weapon.overrideExitThrownSpeed = 0f;
                }
                else
                {
                    weapon.overrideExitThrownSpeed = Mathf.Min(weapon.exitThrownModeSpeed, frc * 20f);
                }
                weapon.ChangeMode(Weapon.Mode.Thrown);
                weapon.rotationSpeed = 0f;
                weapon.meleeHitChunk = null;


            }
            else { orig.Invoke(weapon, thrownBy, thrownPos, firstFrameTraceFromPos, throwDir, frc, eu); }
        }
    }
}
