/*
 * Tracks which player holds mouse priority and shows a message in the HUD when priority changes.
 * Each player update reads the four priority keys and gives priority to a pressed player slot that
 * is within the input patch's count. The input hook reads lastPriority to decide who receives
 * mouse throw and pickup. The hooks also record the last constructed player and whether the
 * current update threw something.
 */
namespace AimAnywhere
{
    using HUD;
    using UnityEngine;

    internal static class PlayerPatch
    {
        public static bool hasThrown;
        public static bool[] throwInput;

        public static bool[] priorityBind;
        /// <summary>
        /// A zero-based player index, displayed as that index plus one.
        /// </summary>
        public static int lastPriority;

        public static Player _player;

        public static void Apply()
        {
            On.Player.ctor += PlayerCtorPatch;
            On.Player.Update += PlayerUpdatePatch;
            On.Player.ThrowObject += PlayerThrowPatch;
        }
       
        /// <summary>
        /// Creates the HUD dialog box on camera 0 the first time it is needed, using the last
        /// constructed player's room.
        /// </summary>
        public static DialogBox dialogBox
        {
            get
            {
                if (_player.room.game.cameras[0].hud.dialogBox == null)
                {
                    _player.room.game.cameras[0].hud.InitDialogBox();
                    _player.room.game.cameras[0].hud.dialogBox.defaultYPos = -10f;
                }
                return _player.room.game.cameras[0].hud.dialogBox;
            }
        }

       
        //save player object
        private static void PlayerCtorPatch(On.Player.orig_ctor orig, Player player, AbstractCreature abstractCreature, World world)
        {
            orig.Invoke(player, abstractCreature, world);
            _player = player;
            throwInput = new bool[2];
        }
        private static void PlayerUpdatePatch(On.Player.orig_Update orig, Player player, bool eu)
        {
            // Cleared before the original update and set by the throw hook, so afterwards it shows
            // whether this update threw.
            hasThrown = false;
            orig.Invoke(player, eu);

            //priority set by key being pressed
            priorityBind = new bool[4];
            priorityBind[0] = Input.GetKey(AimMod.aimOptions.priorityBind1.Value);
            priorityBind[1] = Input.GetKey(AimMod.aimOptions.priorityBind2.Value);
            priorityBind[2] = Input.GetKey(AimMod.aimOptions.priorityBind3.Value);
            priorityBind[3] = Input.GetKey(AimMod.aimOptions.priorityBind4.Value);

            // Checks slots 0 through maxPlayerCountInGame; for example, a count of 1 checks the
            // keys for players 1 and 2.
            for (int i = 0; i < PlayerInputPCPatch.maxPlayerCountInGame + 1; i++)
            {
                if (priorityBind[i] && lastPriority != i)
                {
                    lastPriority = i;

                    dialogBox.Interrupt("Player " + (lastPriority + 1) + " has priority", -20);
                }
            }

        }
        private static void PlayerThrowPatch(On.Player.orig_ThrowObject orig, Player player, int grasp, bool eu)
        {
            orig.Invoke(player, grasp, eu);
            hasThrown = true;
        }

    }
}
