// Stand-in for the game's own classes: just the members the plug-in, the example host and the tests
// use. A hooked method runs the On.* hooks with its plain body below as orig.
using System.Collections.Generic;
using RWCustom;
using UnityEngine;

public class RainWorld : MonoBehaviour
{
    public ProcessManager processManager;
    public Options options;

    public void OnModsInit() => On.RainWorld.Run(self => { }, this);
}

public class ProcessManager
{
    public enum ProcessID
    {
        MainMenu,
        Game,
    }

    public MainLoopProcess currentMainLoop;
}

public class MainLoopProcess(ProcessManager manager, ProcessManager.ProcessID ID)
{
    public ProcessManager.ProcessID ID = ID;
}

public class RainWorldGame(ProcessManager manager) : MainLoopProcess(manager, ProcessManager.ProcessID.Game)
{
    public RoomCamera[] cameras;
}

public static class ModManager
{
    public static bool MMF;
}

public class Options
{
    public ControlSetup[] controls;
    public float analogSensitivity = 1f;

    public class ControlSetup(ControlSetup.Preset preset)
    {
        public enum Preset
        {
            None,
            KeyboardSinglePlayer,
            XBox,
        }

        /// <summary>The controller the host plugs in, with the actions held and the axes read.</summary>
        public Preset preset = preset;
        public readonly HashSet<int> held = [];
        public readonly float[] axes = new float[8];
        public bool xInvert;
        public bool yInvert;
        Preset active = Preset.None;

        public void UpdateActiveController(Preset recent) => active = recent;

        public Preset GetActivePreset() => active;

        public bool GetButton(int action) => held.Contains(action);

        public float GetAxis(int axis) => axes[axis];
    }
}

public static class RWInput
{
    public static Options.ControlSetup.Preset PlayerRecentController(int playerNumber) => Custom.rainWorld.options.controls[playerNumber].preset;

    /// <summary>
    /// With no hook added, this stub returns an empty package; the game's own method reads the
    /// player's controller.
    /// </summary>
    public static Player.InputPackage PlayerInputLogic(int categoryID, int playerNumber) =>
        On.RWInput.Run((category, player) => default, categoryID, playerNumber);
}

public class AbstractCreature
{
}

public class World
{
}

public class Room(RainWorldGame game)
{
    public RainWorldGame game = game;
}

public class BodyChunk
{
    public Vector2 pos;
    public Vector2 vel;

    public void MoveFromOutsideMyUpdate(bool eu, Vector2 newPos) => pos = newPos;
}

public class Creature
{
    public Room room;
    public BodyChunk mainBodyChunk = new();
}

public class Player : Creature
{
    public struct InputPackage
    {
        public Options.ControlSetup.Preset controllerType;
        public bool gamePad, jmp, thrw, pckp, mp, spec;
        public Vector2 analogueDir;
        public int x, y, downDiagonal;
    }

    /// <summary>This frame's input first, the last frame's second; the host reads them in.</summary>
    public InputPackage[] input = new InputPackage[2];
    public Weapon[] grasps = new Weapon[2];
    public int flipDirection = 1;

    public Player(AbstractCreature abstractCreature, World world) => On.Player.RunCtor((self, a, w) => { }, this, abstractCreature, world);

    public void Update(bool eu) => On.Player.RunUpdate((self, e) =>
    {
        if (self.input[0].x != 0) self.flipDirection = self.input[0].x;
    }, this, eu);

    /// <summary>Throws the held weapon with force 1: straight up or down when only that is held,
    /// else the way the player faces.</summary>
    public void ThrowObject(int grasp, bool eu) => On.Player.RunThrowObject((self, g, e) =>
    {
        var now = self.input[0];
        var dir = now.y != 0 && now.x == 0 ? new IntVector2(0, now.y) : new IntVector2(self.flipDirection, 0);
        self.grasps[g].Thrown(self, self.mainBodyChunk.pos, null, dir, 1f, e);
        self.grasps[g] = null;
    }, this, grasp, eu);
}

public class Weapon
{
    public enum Mode
    {
        Free,
        Thrown,
    }

    public BodyChunk[] bodyChunks = [new()];
    public Creature thrownBy;
    public Vector2 thrownPos;
    public Vector2? firstFrameTraceFromPos;
    public IntVector2 throwDir;
    public int changeDirCounter;
    public Vector2 setRotation;
    public Mode mode;
    public float overrideExitThrownSpeed;
    public float exitThrownModeSpeed;
    public float rotationSpeed;
    public BodyChunk meleeHitChunk;

    public BodyChunk firstChunk => bodyChunks[0];

    public void ChangeOverlap(bool newOverlap)
    {
    }

    public void ChangeMode(Mode newMode) => mode = newMode;

    /// <summary>The plain throw: along throwDir at 40 times the force.</summary>
    public void Thrown(Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, IntVector2 throwDir, float frc, bool eu) =>
        On.Weapon.Run((self, by, pos, from, dir, f, e) =>
        {
            self.thrownBy = by;
            self.thrownPos = pos;
            self.throwDir = dir;
            self.firstFrameTraceFromPos = from;
            self.firstChunk.MoveFromOutsideMyUpdate(e, pos);
            self.firstChunk.vel = dir.ToVector2() * 40f * f;
            self.setRotation = dir.ToVector2();
            self.ChangeMode(Mode.Thrown);
        }, this, thrownBy, thrownPos, firstFrameTraceFromPos, throwDir, frc, eu);
}

public class Spear : Weapon
{
}

public class RoomCamera
{
    public Room room;
    public Vector2 pos;
    public HUD.HUD hud = new();

    public RoomCamera(RainWorldGame game, int cameraNumber) => On.RoomCamera.Run((self, g, n) => { }, this, game, cameraNumber);
}

namespace HUD
{
    public class HUD
    {
        public DialogBox dialogBox;

        public void InitDialogBox() => dialogBox = new();
    }

    public class DialogBox
    {
        public float defaultYPos;
        /// <summary>The message shown now.</summary>
        public string message;

        /// <summary>
        /// Here the text shows at once and extraLinger is ignored; the game's dialog box uses
        /// extraLinger to keep the message up longer.
        /// </summary>
        public void Interrupt(string text, int extraLinger) => message = text;
    }
}

namespace RWCustom
{
    public static class Custom
    {
        public static RainWorld rainWorld;
    }

    public struct IntVector2(int x, int y)
    {
        public int x = x;
        public int y = y;

        public readonly Vector2 ToVector2() => new(x, y);
    }
}
