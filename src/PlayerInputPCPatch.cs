/*
 * Replaces the game's per-player input reading with the mod's own version. For each player slot,
 * the hook rebuilds the input package from that slot's control setup. It adds left-click throw and
 * right-click pickup for the player who holds mouse priority in PlayerPatch, and it writes
 * WeaponPatch.defaultThrow so the weapon hook knows whether a throw should follow the mouse. It
 * also counts how many player slots have requested input; PlayerPatch uses that count to bound its
 * priority-key loop, and AimMod resets it outside a game.
 */
namespace AimAnywhere
{
    using UnityEngine;

    internal static class PlayerInputPCPatch
    {
        /// <summary>
        /// Raised by this hook and reset to zero by AimMod.Update whenever no game is running.
        /// </summary>
        public static int maxPlayerCountInGame;
        public static int currentInGame;


        public static void Apply()
        {
            On.RWInput.PlayerInputLogic_int_int += PlayerInputPC;
        }


        /// <summary>
        /// The original method is never invoked; the result is built from a default package
        /// instead.
        /// </summary>
        private static Player.InputPackage PlayerInputPC(On.RWInput.orig_PlayerInputLogic_int_int orig, int categoryID, int playerNumber)
        {
            var result = default(Player.InputPackage);

            var recentController = RWInput.PlayerRecentController(playerNumber);
            // The active controller is updated from the most recently used device before its
            // preset is read.
            RWCustom.Custom.rainWorld.options.controls[playerNumber].UpdateActiveController(recentController);
            result.controllerType = RWCustom.Custom.rainWorld.options.controls[playerNumber].GetActivePreset();
            // Any preset other than keyboard-single-player or none counts as a gamepad.
            result.gamePad = result.controllerType != Options.ControlSetup.Preset.KeyboardSinglePlayer && result.controllerType != Options.ControlSetup.Preset.None;

            var controller = RWCustom.Custom.rainWorld.options.controls[playerNumber];
            bool hasWorld = RWCustom.Custom.rainWorld.processManager.currentMainLoop is RainWorldGame;

            // max player count
            if (playerNumber > maxPlayerCountInGame)
            {
                maxPlayerCountInGame++;
            }

            // Mouse buttons apply only during gameplay and only to the player who holds priority
            // in PlayerPatch.lastPriority.
            if (hasWorld && Input.GetKey(KeyCode.Mouse1) && playerNumber == PlayerPatch.lastPriority)
            {
                result.pckp = true;
            }
            if (hasWorld && Input.GetKey(KeyCode.Mouse0) && playerNumber == PlayerPatch.lastPriority)
            {
                result.thrw = true;
                // A left-click throw always aims at the mouse, although the throw-button logic
                // below can overwrite this flag on the same call.
                WeaponPatch.defaultThrow = false;
            }

            //default pc binds
            if (categoryID == 0)
            {
                //jump
                if (controller.GetButton(0)) result.jmp = true;
                //throw - joy
                if (controller.GetButton(4))
                {
                    // On a keyboard, the throw key uses default aim only when the defaultAim
                    // option is on.
                    if (result.controllerType == Options.ControlSetup.Preset.KeyboardSinglePlayer)
                    {
                        if (AimMod.aimOptions.defaultAim.Value)
                        {
                            WeaponPatch.defaultThrow = true;
                        }
                        else
                        {
                            WeaponPatch.defaultThrow = false;
                        }
                    }

                    if (result.gamePad)
                    {
                        // A gamepad throw uses default aim only when the player lacks mouse
                        // priority, mainIsController is off and defaultAim is on; otherwise it
                        // aims at the mouse.
                        if (playerNumber != PlayerPatch.lastPriority && !AimMod.aimOptions.mainIsController.Value && AimMod.aimOptions.defaultAim.Value)
                        {
                            WeaponPatch.defaultThrow = true;
                        }
                        else
                        {
                            WeaponPatch.defaultThrow = false;
                        }
                    }

                    result.thrw = true;
                }

                //map - Enter
                if (controller.GetButton(11)) result.mp = true;
                //pickup - q
                if (controller.GetButton(3)) result.pckp = true;
                //spec action? - v
                if (controller.GetButton(34)) result.spec = true;

                // Category 0 reads axes 1 and 2 for movement, while category 1 below uses axes 6
                // and 7.
                result.analogueDir = new Vector2(controller.GetAxis(1), controller.GetAxis(2));
            }
            else if (categoryID == 1)
            {
                //jump
                if (controller.GetButton(8)) result.jmp = true;
                //throw
                if (controller.GetButton(9)) result.thrw = true;
                //map
                if (controller.GetButton(13)) result.mp = true;
                result.analogueDir = new Vector2(controller.GetAxis(6), controller.GetAxis(7));
            }

            // Sensitivity is applied only when MMF is active, and the vector is then capped at
            // length 1.
            result.analogueDir = Vector2.ClampMagnitude(result.analogueDir * (ModManager.MMF ? RWCustom.Custom.rainWorld.options.analogSensitivity : 1f), 1f);

            if (RWCustom.Custom.rainWorld.options.controls[playerNumber].xInvert)
            {
                result.analogueDir.x *= -1f;
            }
            if (RWCustom.Custom.rainWorld.options.controls[playerNumber].yInvert)
            {
                result.analogueDir.y *= -1f;
            }
            // Digital directions need more than 0.5 on an axis; for example, (0.6, -0.3) gives x =
            // 1 and y = 0.
            if (result.analogueDir.x < -0.5f)
            {
                result.x = -1;
            }
            if (result.analogueDir.x > 0.5f)
            {
                result.x = 1;
            }
            if (result.analogueDir.y < -0.5f)
            {
                result.y = -1;
            }
            if (result.analogueDir.y > 0.5f)
            {
                result.y = 1;
            }

            // With MMF, a slight downward tilt below -0.05 also sets the down-diagonal, so (0.6,
            // -0.3) gives downDiagonal = 1 even though y is 0.
            if (ModManager.MMF)
            {
                if (result.analogueDir.y < -0.05f || result.y < 0)
                {
                    if (result.analogueDir.x < -0.05f || result.x < 0)
                    {
                        result.downDiagonal = -1;
                    }
                    else if (result.analogueDir.x > 0.05f || result.x > 0)
                    {
                        result.downDiagonal = 1;
                    }
                }
            }
            else if (result.analogueDir.y < -0.05f)
            {
                if (result.analogueDir.x < -0.05f)
                {
                    result.downDiagonal = -1;
                }
                else if (result.analogueDir.x > 0.05f)
                {
                    result.downDiagonal = 1;
                }
            }


            return result;

        }
    }
}
