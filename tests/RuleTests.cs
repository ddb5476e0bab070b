/*
 * Checks the throw and input rules: the default throw built from the thrower's velocity, and
 * disableAim or a non-player thrower forcing a plain throw. It also checks when a gamepad throw
 * counts as default, and how the stick is scaled, clamped, inverted and made digital. Throw calls
 * Weapon.Thrown directly on a new spear, so only the Thrown hook runs, not the ThrowObject one.
 * Each test starts with Host.StartGame so the statics are reset.
 */
using RWCustom;
using UnityEngine;
using Xunit;

namespace AimAnywhere.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// The spear's exitThrownModeSpeed is set before Thrown, so the hook can use it to compute
        /// overrideExitThrownSpeed.
        /// </summary>
        static Spear Throw(Creature by, IntVector2 dir, float frc = 1f, float exitSpeed = 0f)
        {
            var spear = new Spear { exitThrownModeSpeed = exitSpeed };
            spear.Thrown(by, by.mainBodyChunk.pos, null, dir, frc, true);
            return spear;
        }

        [Fact]
        public void DefaultThrowFollowsTheThrowDirection()
        {
            var player = Host.StartGame()[0];
            player.mainBodyChunk.vel = new Vector2(10, 4);
            // The mouse is far off, so a mouse-aimed throw would give different numbers.
            Futile.mousePosition = new Vector2(900, 900);
            WeaponPatch.defaultThrow = true;

            var sideways = Throw(player, new IntVector2(-1, 0));
            // Sideways: vel.x = 0.2 × 10 − 40 = −38 and vel.y = 0.5 × 4 + 1.5 = 3.5, taken from
            // the thrower's velocity (10, 4).
            Assert.Equal(10 * 0.2f - 40f, sideways.firstChunk.vel.x, 3);
            Assert.Equal(4 * 0.5f + 1.5f, sideways.firstChunk.vel.y, 3);
            Assert.Equal(new Vector2(-1, 0), sideways.setRotation);
            Assert.Equal(0f, sideways.overrideExitThrownSpeed);

            var up = Throw(player, new IntVector2(0, 1));
            // Up: x is half the thrower's x velocity, 0.5 × 10 = 5, and y is 40.
            Assert.Equal(new Vector2(5, 40), up.firstChunk.vel);

            // A throw with direction (0, 0) leaves the spear in Free.
            up.Thrown(player, player.mainBodyChunk.pos, null, new IntVector2(0, 0), 1f, true);
            Assert.Equal(Weapon.Mode.Free, up.mode);

            // Force 0.5 with exit speed 15 gives an override of 10, and vel.x = 0.2 × 10 + 40 ×
            // 0.5 = 22.
            var weak = Throw(player, new IntVector2(1, 0), 0.5f, 15f);
            Assert.Equal(10f, weak.overrideExitThrownSpeed);
            Assert.Equal(10 * 0.2f + 20f, weak.firstChunk.vel.x, 3);
        }

        [Fact]
        public void DisableAimForcesTheDefaultThrow()
        {
            var player = Host.StartGame()[0];
            // defaultThrow is not set by hand here: disableAim alone makes the throw default. The
            // fresh player's velocity is zero, so vel.x is just 40.
            AimMod.aimOptions.disableAim.Value = true;

            var spear = Throw(player, new IntVector2(1, 0));

            Assert.True(WeaponPatch.defaultThrow);
            Assert.Equal(40f, spear.firstChunk.vel.x, 3);
        }

        [Fact]
        public void NonPlayerThrowerGetsTheOriginalThrow()
        {
            Host.StartGame();
            // A plain Creature gets the unaimed throw: 40 times force 1 along (0, −1).
            var spear = Throw(new Creature(), new IntVector2(0, -1));

            Assert.Equal(new Vector2(0, -40), spear.firstChunk.vel);
            Assert.Equal(Weapon.Mode.Thrown, spear.mode);
        }

        [Fact]
        public void GamepadThrowIsDefaultOnlyWithoutPriorityAndWithoutMainIsController()
        {
            Host.StartGame();
            // Action 4 held on player 2's gamepad makes the throw default. Turning
            // mainIsController on, turning defaultAim off, or giving this player priority each
            // makes it aimed.
            Host.rw.options.controls[1].held.Add(4);

            Assert.True(Host.Read(1).gamePad);
            Assert.True(WeaponPatch.defaultThrow);
            AimMod.aimOptions.mainIsController.Value = true;
            Host.Read(1);
            Assert.False(WeaponPatch.defaultThrow);
            AimMod.aimOptions.mainIsController.Value = false;
            AimMod.aimOptions.defaultAim.Value = false;
            Host.Read(1);
            Assert.False(WeaponPatch.defaultThrow);
            AimMod.aimOptions.defaultAim.Value = true;
            PlayerPatch.lastPriority = 1;
            Host.Read(1);
            Assert.False(WeaponPatch.defaultThrow);
        }

        [Fact]
        public void StickIsScaledClampedInvertedAndMadeDigital()
        {
            Host.StartGame();
            var stick = Host.rw.options.controls[0];
            Host.rw.options.analogSensitivity = 1.5f;
            (stick.axes[1], stick.axes[2]) = (0.5f, -0.04f);
            // With MMF off, a stick at (0.5, −0.04) gives no digital direction at all.
            var plain = Host.Read(0);
            Assert.Equal((0, 0, 0), (plain.x, plain.y, plain.downDiagonal));

            ModManager.MMF = true;
            // With MMF on, x is scaled by 1.5 to 0.75, giving x=1 and downDiagonal=1.
            var scaled = Host.Read(0);
            Assert.Equal(0.75f, scaled.analogueDir.x, 3);
            Assert.Equal((1, 0, 1), (scaled.x, scaled.y, scaled.downDiagonal));

            (stick.axes[1], stick.axes[2]) = (0.8f, 0.8f);
            stick.xInvert = true;
            // Inverted x gives (−0.8, 0.8). Scaled by 1.5 that is (−1.2, 1.2), of length about
            // 1.697, so it is clamped to length 1: (−0.7071, 0.7071).
            var clamped = Host.Read(0);
            Assert.Equal(-0.7071f, clamped.analogueDir.x, 3);
            Assert.Equal(0.7071f, clamped.analogueDir.y, 3);
            Assert.Equal((-1, 1), (clamped.x, clamped.y));

            ModManager.MMF = false;
            stick.xInvert = false;
            stick.yInvert = true;
            (stick.axes[1], stick.axes[2]) = (-0.1f, 0.1f);
            // yInvert turns (−0.1, 0.1) into (−0.1, −0.1), down and to the left, so downDiagonal
            // is −1.
            Assert.Equal(-1, Host.Read(0).downDiagonal);
        }

        [Fact]
        public void CategoryOneReadsItsOwnButtonsAndAxes()
        {
            Host.StartGame();
            var control = Host.rw.options.controls[0];
            // In category 1, action 0 gives thrw rather than jmp, and axes 6 and 7 give x=1 and
            // y=−1.
            control.held.UnionWith([0, 9, 13]);
            (control.axes[6], control.axes[7]) = (0.9f, -0.9f);

            var input = Host.Read(0, categoryID: 1);

            Assert.True(input.thrw && input.mp && !input.jmp);
            Assert.Equal((1, -1), (input.x, input.y));
            // Action 8 is what gives jmp in this category.
            control.held.Add(8);
            Assert.True(Host.Read(0, categoryID: 1).jmp);
        }
    }
}
