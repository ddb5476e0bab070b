// The start: plays the mod loader, the Remix menu and the game's frames around AimMod. Each line of
// standard input is one frame; its words are what is held then (see the README).
using System;
using System.Collections.Generic;
using System.Linq;
using AimAnywhere;
using Menu.Remix.MixedUI;
using Menu.Remix.MixedUI.ValueTypes;
using RWCustom;
using UnityEngine;

// Each argument is name=value or a bare name, and a bare name maps to an empty string. Text after
// a second '=' is dropped, and a repeated name makes ToDictionary throw. For example, "players=3
// fullscreen" gives players→"3" and fullscreen→"".
var words = args.ToDictionary(a => a.Split('=')[0], a => a.Contains('=') ? a.Split('=')[1] : "");
// Defaults to 2 and is clamped to 1..4, so "players=9" gives 4. A value that is not a number makes
// int.Parse throw.
int count = words.TryGetValue("players", out var n) ? Math.Clamp(int.Parse(n), 1, 4) : 2;
// Only the word's presence counts, so "fullscreen=false" still turns it on.
Screen.fullScreen = words.ContainsKey("fullscreen");

// The mod loader, then the game's mod initialisation.
var mod = new AimMod();
mod.OnEnable();
var pm = new ProcessManager();
// Player 1 gets the keyboard preset and every other player a gamepad preset; the controls array on
// the next line is built from these in order.
var presets = Enumerable.Range(0, count).Select(i => i == 0 ? Options.ControlSetup.Preset.KeyboardSinglePlayer : Options.ControlSetup.Preset.XBox);
var rw = new RainWorld { processManager = pm, options = new Options { controls = presets.Select(p => new Options.ControlSetup(p)).ToArray() } };
// Must be set before any input is read, because RWInput.PlayerRecentController reaches the
// controls through Custom.rainWorld.
Custom.rainWorld = rw;
// If nothing has been registered under the mod's id by the end of this, the lookup below gives
// null and Initialize throws.
rw.OnModsInit();

// The Remix menu opens the options registered under the mod's id.
var oi = MachineConnector.GetRegisteredOI(AimMod.modID);
// Fills Tabs, so it has to run before Tabs[0] is read.
oi.Initialize();
var named = new Dictionary<string, Configurable<bool>> { ["defaultAim"] = AimMod.aimOptions.defaultAim, ["disableAim"] = AimMod.aimOptions.disableAim, ["mainIsController"] = AimMod.aimOptions.mainIsController };
var items = oi.Tabs[0].items;
foreach (var box in items.OfType<OpCheckBox>())
{
    // First throws if a checkbox is bound to a configurable other than these three.
    var name = named.First(kv => kv.Value == box.cfgEntry).Key;
    // bool.Parse accepts true or false in any case. A bare "defaultAim" gives an empty string and
    // throws.
    if (words.TryGetValue(name, out var value)) box.SetValueBool(bool.Parse(value));
}
// Lets the menu apply its own rules before printing. For example, defaultAim=false with
// mainIsController=true prints mainIsController as False (greyed).
oi.Update();
// Starts at 1 because each checkbox and key binder is printed with the label just before it. If
// that item is not a label, the cast throws.
for (int i = 1; i < items.Count; i++)
{
    if (items[i] is OpCheckBox box) Console.WriteLine($"option '{((OpLabel)items[i - 1]).text}': {box.GetValueBool()}{(box.greyedOut ? " (greyed)" : "")}");
    if (items[i] is OpKeyBinder binder) Console.WriteLine($"{((OpLabel)items[i - 1]).text}: {binder.cfgEntry.Value}");
}

// A game with one room, its camera and the players, each holding a spear.
var game = new RainWorldGame(pm);
var room = new Room(game);
game.cameras = [new RoomCamera(game, 0) { room = room }];
var players = Enumerable.Range(0, count).Select(i => new Player(new AbstractCreature(), new World()) { room = room }).ToArray();
for (int i = 0; i < count; i++)
{
    players[i].mainBodyChunk.pos = new Vector2(500 + 100 * i, 300);
    players[i].grasps[0] = new Spear();
}
// Action numbers that ControlSetup.GetButton looks up in a player's held set.
var buttons = new Dictionary<string, int> { ["jump"] = 0, ["pickup"] = 3, ["throw"] = 4, ["map"] = 11, ["special"] = 34 };
// The last dialog message printed, so a message is only printed when it changes.
string shown = null;
int frame = 0;
for (string line; (line = Console.ReadLine()) != null;)
{
    frame++;
    // Keys, buttons and sticks are cleared every frame, so each must be named on every line it is
    // held. The mouse position is not cleared and keeps its last value.
    Input.held.Clear();
    foreach (var control in rw.options.controls)
    {
        control.held.Clear();
        Array.Clear(control.axes);
    }
    bool menu = false;
    foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        var name = word.Split('=')[0].Split('.');
        var xy = word.Contains('=') ? word.Split('=')[1].Split(',') : [];
        // "p2.jump" gives index 1. p0, a number above the player count, or a name without a dot
        // gives -1, and the word falls through to the key or unknown branches.
        int p = name.Length == 2 && name[0].StartsWith('p') && int.TryParse(name[0][1..], out var q) && q >= 1 && q <= count ? q - 1 : -1;
        // Words are tried in this order: menu, mouse=x,y, a player button, a player stick (axes 1
        // and 2 as x and y), then a KeyCode name such as Space. Plain numbers are refused because
        // Enum.TryParse would accept them as key values.
        if (word == "menu") menu = true;
        else if (name[0] == "mouse" && xy.Length == 2) Futile.mousePosition = new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
        else if (p >= 0 && buttons.TryGetValue(name[1], out var action)) rw.options.controls[p].held.Add(action);
        else if (p >= 0 && name[1] == "stick" && xy.Length == 2) (rw.options.controls[p].axes[1], rw.options.controls[p].axes[2]) = (float.Parse(xy[0]), float.Parse(xy[1]));
        else if (Enum.TryParse<KeyCode>(word, out var key) && !int.TryParse(word, out _)) Input.held.Add(key);
        else Console.WriteLine($"unknown word skipped: {word}");
    }

    // On a menu frame a main-menu process replaces the game and the players are skipped.
    pm.currentMainLoop = menu ? new MainLoopProcess(pm, ProcessManager.ProcessID.MainMenu) : game;
    // Runs before the players read input, so the cursor line reports this frame's result.
    mod.Update();
    Console.WriteLine($"frame {frame}{(menu ? " (menu)" : "")}: cursor {(Cursor.visible ? "visible" : "hidden")}");
    if (menu) continue;
    for (int i = 0; i < count; i++)
    {
        var player = players[i];
        // Last frame's package moves to slot 1 before the new read; the press check below compares
        // the two.
        player.input[1] = player.input[0];
        player.input[0] = RWInput.PlayerInputLogic(0, i);
        player.Update(true);
        var d = player.input[0];
        Console.WriteLine($"  p{i + 1}: x={d.x} y={d.y} analogueDir={d.analogueDir} jmp={d.jmp} thrw={d.thrw} pckp={d.pckp} mp={d.mp} spec={d.spec} downDiagonal={d.downDiagonal}");
        // Throws only on the frame thrw turns on, so holding throw across lines throws once. A new
        // spear is put in the hand right after, so the next press can throw again.
        if (d.thrw && !player.input[1].thrw && player.grasps[0] is Weapon weapon)
        {
            player.ThrowObject(0, true);
            Console.WriteLine($"  p{i + 1} throws: mode={weapon.mode} pos={weapon.firstChunk.pos} vel={weapon.firstChunk.vel} setRotation={weapon.setRotation}");
            player.grasps[0] = new Spear();
        }
    }
    // dialogBox is null until something calls InitDialogBox, and ?. then gives null, so nothing is
    // printed before a first message.
    var message = game.cameras[0].hud.dialogBox?.message;
    if (message != shown) Console.WriteLine($"  dialog: {message}");
    shown = message;
}
