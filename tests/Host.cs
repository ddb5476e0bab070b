using AimAnywhere;
using RWCustom;
using UnityEngine;
using Xunit;

// src/ keeps its hooks and state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AimAnywhere.Tests
{
    /// <summary>
    /// Joins the plug-in as the mod loader and the game do, once for the whole run: AimMod created,
    /// OnEnable, then the game's mod initialisation, twice.
    /// </summary>
    internal static class Host
    {
        public static readonly RainWorld rw = new() { processManager = new ProcessManager() };

        static Host()
        {
            new AimMod().OnEnable();
            Custom.rainWorld = rw;
            rw.OnModsInit();
            rw.OnModsInit();
        }

        /// <summary>A game in one room with a camera at camPos and count players, player 1 on the
        /// keyboard and the rest on gamepads; every static a test changes is set back first.</summary>
        public static Player[] StartGame(int count = 2, Vector2 camPos = default)
        {
            Input.held.Clear();
            ModManager.MMF = false;
            Screen.fullScreen = false;
            AimMod.aimOptions.defaultAim.Value = true;
            AimMod.aimOptions.disableAim.Value = false;
            AimMod.aimOptions.mainIsController.Value = false;
            PlayerPatch.lastPriority = 0;
            PlayerInputPCPatch.maxPlayerCountInGame = 0;
            WeaponPatch.defaultThrow = false;
            rw.options = new Options { controls = new Options.ControlSetup[count] };
            for (int i = 0; i < count; i++)
            {
                rw.options.controls[i] = new(i == 0 ? Options.ControlSetup.Preset.KeyboardSinglePlayer : Options.ControlSetup.Preset.XBox);
            }
            var game = new RainWorldGame(rw.processManager);
            rw.processManager.currentMainLoop = game;
            var room = new Room(game);
            game.cameras = [new RoomCamera(game, 0) { room = room, pos = camPos }];
            var players = new Player[count];
            for (int i = 0; i < count; i++)
            {
                players[i] = new Player(new AbstractCreature(), new World()) { room = room };
                players[i].grasps[0] = new Spear();
            }
            return players;
        }

        public static Player.InputPackage Read(int playerNumber, int categoryID = 0) => RWInput.PlayerInputLogic(categoryID, playerNumber);
    }
}
