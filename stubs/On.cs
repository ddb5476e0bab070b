// Stand-in for the On.* hook events that MonoMod generates for the game. Adding a hook with += makes
// the hooked method call it, with the method's own body, or the hook added before it, as orig.
using System;
using UnityEngine;

namespace On
{
    internal static class HookChain
    {
        /// <summary>Wraps body in each hook in the order added, so the newest runs first.</summary>
        internal static TOrig Wrap<TOrig, THook>(TOrig body, THook hooks, Func<THook, TOrig, TOrig> bind) where THook : Delegate
        {
            foreach (THook hook in hooks?.GetInvocationList() ?? [])
            {
                body = bind(hook, body);
            }
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;

        internal static void Run(orig_OnModsInit body, global::RainWorld self) =>
            HookChain.Wrap(body, OnModsInit, (h, o) => s => h(o, s))(self);
    }

    public static class RWInput
    {
        public delegate global::Player.InputPackage orig_PlayerInputLogic_int_int(int categoryID, int playerNumber);
        public delegate global::Player.InputPackage hook_PlayerInputLogic_int_int(orig_PlayerInputLogic_int_int orig, int categoryID, int playerNumber);
        public static event hook_PlayerInputLogic_int_int PlayerInputLogic_int_int;

        internal static global::Player.InputPackage Run(orig_PlayerInputLogic_int_int body, int categoryID, int playerNumber) =>
            HookChain.Wrap(body, PlayerInputLogic_int_int, (h, o) => (c, p) => h(o, c, p))(categoryID, playerNumber);
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public static event hook_ctor ctor;

        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static event hook_Update Update;

        public delegate void orig_ThrowObject(global::Player self, int grasp, bool eu);
        public delegate void hook_ThrowObject(orig_ThrowObject orig, global::Player self, int grasp, bool eu);
        public static event hook_ThrowObject ThrowObject;

        internal static void RunCtor(orig_ctor body, global::Player self, global::AbstractCreature abstractCreature, global::World world) =>
            HookChain.Wrap(body, ctor, (h, o) => (s, a, w) => h(o, s, a, w))(self, abstractCreature, world);

        internal static void RunUpdate(orig_Update body, global::Player self, bool eu) =>
            HookChain.Wrap(body, Update, (h, o) => (s, e) => h(o, s, e))(self, eu);

        internal static void RunThrowObject(orig_ThrowObject body, global::Player self, int grasp, bool eu) =>
            HookChain.Wrap(body, ThrowObject, (h, o) => (s, g, e) => h(o, s, g, e))(self, grasp, eu);
    }

    public static class RoomCamera
    {
        public delegate void orig_ctor(global::RoomCamera self, global::RainWorldGame game, int cameraNumber);
        public delegate void hook_ctor(orig_ctor orig, global::RoomCamera self, global::RainWorldGame game, int cameraNumber);
        public static event hook_ctor ctor;

        internal static void Run(orig_ctor body, global::RoomCamera self, global::RainWorldGame game, int cameraNumber) =>
            HookChain.Wrap(body, ctor, (h, o) => (s, g, n) => h(o, s, g, n))(self, game, cameraNumber);
    }

    public static class Weapon
    {
        public delegate void orig_Thrown(global::Weapon self, global::Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, RWCustom.IntVector2 throwDir, float frc, bool eu);
        public delegate void hook_Thrown(orig_Thrown orig, global::Weapon self, global::Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, RWCustom.IntVector2 throwDir, float frc, bool eu);
        public static event hook_Thrown Thrown;

        internal static void Run(orig_Thrown body, global::Weapon self, global::Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, RWCustom.IntVector2 throwDir, float frc, bool eu) =>
            HookChain.Wrap(body, Thrown, (h, o) => (s, t, p, f, d, r, e) => h(o, s, t, p, f, d, r, e))(self, thrownBy, thrownPos, firstFrameTraceFromPos, throwDir, frc, eu);
    }
}
