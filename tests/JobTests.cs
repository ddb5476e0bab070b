/*
 * Checks AimMod's wiring: that mod initialisation registers the options and leaves each hook
 * installed once after repeated runs. It also checks how an input read builds the package and sets
 * WeaponPatch.defaultThrow, the mouse buttons, the priority keys, the mouse-aimed throw, the
 * cursor, and the options tab's rules. Every test starts with Host.StartGame, which resets the
 * shared statics, because the plug-in keeps its state in statics across tests.
 */
using System;
using System.Linq;
using System.Reflection;
using Menu.Remix.MixedUI;
using UnityEngine;
using Xunit;

namespace AimAnywhere.Tests
{
    public class JobTests
    {
        /// <summary>
        /// A field-like event keeps its delegate in a private static field of the same name, read
        /// here by reflection. A field holding null, with no hook added, counts as 0.
        /// </summary>
        static int Hooks(Type on, string name) =>
            ((Delegate)on.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.GetInvocationList().Length ?? 0;

        [Fact]
        public void LoadingRegistersTheOptionsAndInstallsEachHookOnce()
        {
            // This is the third OnModsInit, after Host's two, so each count of 1 shows that
            // repeated initialisation does not stack hooks.
            Host.rw.OnModsInit();

            Assert.Same(AimMod.aimOptions, MachineConnector.GetRegisteredOI("demo.aimanywhere"));
            Assert.Equal(1, Hooks(typeof(On.RainWorld), "OnModsInit"));
            Assert.Equal(1, Hooks(typeof(On.RoomCamera), "ctor"));
            Assert.Equal(1, Hooks(typeof(On.Weapon), "Thrown"));
            Assert.Equal(1, Hooks(typeof(On.Player), "ctor"));
            Assert.Equal(1, Hooks(typeof(On.Player), "Update"));
            Assert.Equal(1, Hooks(typeof(On.Player), "ThrowObject"));
            Assert.Equal(1, Hooks(typeof(On.RWInput), "PlayerInputLogic_int_int"));
        }

        [Fact]
        public void InputReadGivesTheKeyboardPlayersPackage()
        {
            Host.StartGame();
            var keyboard = Host.rw.options.controls[0];
            // Actions 0, 3, 4, 11 and 34 are jump, pickup, throw, map and special. The stick is
            // axes 1 and 2, so (-0.8, 0.6) gives x=-1 and y=1.
            keyboard.held.UnionWith([0, 3, 4, 11, 34]);
            (keyboard.axes[1], keyboard.axes[2]) = (-0.8f, 0.6f);

            var input = Host.Read(0);

            Assert.True(input.jmp && input.pckp && input.thrw && input.mp && input.spec);
            Assert.False(input.gamePad);
            Assert.Equal((-1, 1), (input.x, input.y));
            // analogSensitivity stays 1 in a new Options, so the stick's x comes through as -0.8.
            Assert.Equal(-0.8f, input.analogueDir.x, 3);
            // The flag is set on each read, not on a throw: turning defaultAim off and reading
            // again flips it to false.
            Assert.True(WeaponPatch.defaultThrow);
            AimMod.aimOptions.defaultAim.Value = false;
            Host.Read(0);
            Assert.False(WeaponPatch.defaultThrow);
        }

        [Fact]
        public void MouseButtonsActOnlyForThePriorityPlayerInGame()
        {
            Host.StartGame();
            // With both mouse buttons held, only player 1, who has priority 0, gets thrw and pckp,
            // and the read clears defaultThrow. Once the loop is the main menu, neither comes
            // through.
            Input.held.UnionWith([KeyCode.Mouse0, KeyCode.Mouse1]);
            WeaponPatch.defaultThrow = true;

            var first = Host.Read(0);
            var second = Host.Read(1);

            Assert.True(first.thrw && first.pckp);
            Assert.False(WeaponPatch.defaultThrow);
            Assert.False(second.thrw || second.pckp);
            Host.rw.processManager.currentMainLoop = new MainLoopProcess(Host.rw.processManager, ProcessManager.ProcessID.MainMenu);
            first = Host.Read(0);
            Assert.False(first.thrw || first.pckp);
        }

        [Fact]
        public void PriorityKeyMovesPriorityAndSaysSo()
        {
            var players = Host.StartGame(3);
            Host.Read(0);
            Host.Read(1);
            // KeypadEnter alone leaves priority at 0.
            Input.held.Add(KeyCode.KeypadEnter);
            players[0].Update(true);
            Assert.Equal(0, PlayerPatch.lastPriority);

            // Adding Alpha2 moves priority to index 1 and puts the message in the dialog box.
            Input.held.Add(KeyCode.Alpha2);
            players[0].Update(true);
            var dialog = players[0].room.game.cameras[0].hud.dialogBox;
            Assert.Equal(1, PlayerPatch.lastPriority);
            Assert.Equal("Player 2 has priority", dialog.message);

            // The message is cleared and player 2 is updated with the same keys still held; no new
            // message appears.
            dialog.message = null;
            players[1].Update(true);
            Assert.Null(dialog.message);
        }

        [Fact]
        public void ThrowFliesTowardsTheMouse()
        {
            // The camera offset makes the expected y come out zero: mouse (600, 250) plus camera
            // (100, 50) is (700, 300), level with the player at (500, 300).
            var players = Host.StartGame(camPos: new Vector2(100, 50));
            var player = players[0];
            player.mainBodyChunk.pos = new Vector2(500, 300);
            Futile.mousePosition = new Vector2(600, 250);
            var spear = player.grasps[0];

            player.ThrowObject(0, true);

            Assert.Equal(500.3f, spear.firstChunk.pos.x, 3);
            Assert.Equal(300f, spear.firstChunk.pos.y, 3);
            Assert.Equal(48f, spear.firstChunk.vel.x, 3);
            Assert.Equal(0f, spear.firstChunk.vel.y, 3);
            Assert.Equal(0.3f, spear.setRotation.x, 3);
            Assert.Equal(Weapon.Mode.Thrown, spear.mode);
            // Set by the throw and cleared by the player's next Update.
            Assert.True(PlayerPatch.hasThrown);
            player.Update(true);
            Assert.False(PlayerPatch.hasThrown);
        }

        [Fact]
        public void CursorIsShownOrHiddenEachFrame()
        {
            Host.StartGame();
            // UnityEngine.Object tracks every object made, so this finds the AimMod that Host's
            // static constructor created.
            var mod = UnityEngine.Object.FindObjectOfType<AimMod>();
            Cursor.visible = false;
            mod.Update();
            Assert.True(Cursor.visible);

            AimMod.aimOptions.disableAim.Value = true;
            mod.Update();
            Assert.False(Cursor.visible);

            AimMod.aimOptions.disableAim.Value = false;
            // Player 2 is read first, so the check below shows that a menu frame puts
            // maxPlayerCountInGame back to 0.
            Host.Read(1);
            Screen.fullScreen = true;
            Host.rw.processManager.currentMainLoop = new MainLoopProcess(Host.rw.processManager, ProcessManager.ProcessID.MainMenu);
            Cursor.visible = true;
            mod.Update();
            Assert.False(Cursor.visible);
            Assert.Equal(0, PlayerInputPCPatch.maxPlayerCountInGame);
        }

        [Fact]
        public void OptionsTabHoldsTheTogglesAndKeysAndKeepsThemConsistent()
        {
            Host.StartGame();
            var options = AimMod.aimOptions;
            options.Initialize();
            var items = options.Tabs.Single().items;
            var boxes = items.OfType<OpCheckBox>().ToArray();
            Assert.Equal([options.defaultAim, options.disableAim, options.mainIsController], boxes.Select(b => b.cfgEntry));
            Assert.Equal([KeyCode.Space, KeyCode.Alpha2, KeyCode.KeypadEnter, KeyCode.KeypadPeriod], items.OfType<OpKeyBinder>().Select(b => b.cfgEntry.Value));

            // Turning defaultAim off forces mainIsController off and greys its box. Turning
            // disableAim on clears both other options and greys both boxes.
            options.defaultAim.Value = false;
            options.mainIsController.Value = true;
            options.Update();
            Assert.False(options.mainIsController.Value);
            Assert.True(boxes[2].greyedOut);
            Assert.False(boxes[0].greyedOut);

            options.defaultAim.Value = true;
            options.mainIsController.Value = true;
            options.disableAim.Value = true;
            options.Update();
            Assert.False(options.defaultAim.Value || options.mainIsController.Value);
            Assert.True(boxes[0].greyedOut && boxes[2].greyedOut);
        }
    }
}
