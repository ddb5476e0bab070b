/*
 * Adds mouse aiming for thrown weapons and mouse throw and pickup buttons, plus a settings page
 * that controls them. The plugin constructor builds AimOptions, whose configurables the patch
 * classes read through the static aimOptions field. When the game runs its mod initialisation, the
 * plugin registers that settings page with Remix and installs the camera, weapon, player and input
 * hooks one time. Every frame, Update locates the RainWorld instance, sets cursor visibility, and
 * resets the input patch's player count whenever no game is running. AimOptions lays out the
 * options tab and keeps its checkboxes consistent with each other while the menu is open.
 */
using System;
using BepInEx;
using BepInEx.Logging;
using Menu.Remix.MixedUI;
using Menu.Remix.MixedUI.ValueTypes;
using UnityEngine;

namespace AimAnywhere
{
    [BepInPlugin(modID, "AimAnywhere", "3.1.6")]
    public class AimMod : BaseUnityPlugin
    {
        /// <summary>
        /// Serves both as the BepInEx plugin GUID and as the key that registers the options page
        /// with MachineConnector in OnModsInitRW.
        /// </summary>
        public const string modID = "demo.aimanywhere";
        /// <summary>
        /// Created in the constructor, so it exists before any hook that reads it is installed.
        /// </summary>
        public static AimOptions aimOptions;
        public static AimMod mod;
        /// <summary>
        /// Looked up again on every Update call; it stays null until the game object exists.
        /// </summary>
        public static RainWorld rw;
        public static ProcessManager pm;
        public static int playerCount;

        /// <summary>
        /// Set on the first OnModsInit call so that any later call skips registration and each hook
        /// is added only once.
        /// </summary>
        public bool init;

        public AimMod()
        {
            try
            {
                // Any exception is logged and then rethrown, so construction fails visibly rather
                // than leaving aimOptions null for the patches.
                aimOptions = new AimOptions(this, Logger);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }

        public void OnEnable()
        {
            On.RainWorld.OnModsInit += OnModsInitRW;
        }

        private void OnModsInitRW(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            // The game's own mod initialisation runs before the options page is registered and the
            // hooks are installed.
            orig.Invoke(self);

            try
            {
                if (init) return;
                init = true;

                MachineConnector.SetRegisteredOI(modID, aimOptions);

                RoomCameraPatch.Apply();
                WeaponPatch.Apply();
                PlayerPatch.Apply();
                PlayerInputPCPatch.Apply();


            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs once per frame and re-resolves rw and pm each time rather than caching them.
        /// </summary>
        public void Update()
        {
            //Get Rainworld and ProcessManager
            rw = FindObjectOfType<RainWorld>();
            // Before the RainWorld object or its process manager exists, the method returns early
            // and leaves the cursor as it is.
            if (rw == null) return;
            pm = rw.processManager;
            if (pm == null) return;
            // Main menu cursor if not in fullscreen
            if (pm.currentMainLoop?.ID == ProcessManager.ProcessID.Game)
            { 
                // During gameplay the cursor is hidden when aiming is disabled and shown
                // otherwise.
                if (aimOptions.disableAim.Value)
                {
                    Cursor.visible = false;
                }
                else { Cursor.visible = true; }
                    
            } 
            else
            {
                // Outside gameplay the cursor is only ever hidden, and only in fullscreen; in
                // windowed mode its visibility stays as it was.
                if (Screen.fullScreen)
                {
                    Cursor.visible = false;
                }
                // Resetting to zero outside a game makes the input hook count player slots again
                // from the start of the next game.
                PlayerInputPCPatch.maxPlayerCountInGame = 0;
            }
        }
    }

    /// <summary>
    /// Remix options page that binds the mod's settings and keeps the three checkboxes consistent
    /// with each other.
    /// </summary>
    public class AimOptions : OptionInterface
    {
        public Configurable<bool> defaultAim;
        /// <summary>
        /// Its first entry only supplies the default value for controllerAimMode.
        /// </summary>
        readonly string[] aimModes;
        public Configurable<string> controllerAimMode;
        public Configurable<bool> mainIsController;

        public Configurable<bool> disableAim;


        public Configurable<KeyCode> priorityBind1;
        public Configurable<KeyCode> priorityBind2;
        public Configurable<KeyCode> priorityBind3;
        public Configurable<KeyCode> priorityBind4;

        /// <summary>
        /// These controls are assigned in Initialize and stay null until then, which Update checks
        /// before touching them.
        /// </summary>
        OpCheckBox _defaultAim;
        OpCheckBox _mainIsController;
        OpCheckBox _disableAim;
        OpLabel _defaultAimLabel;
        OpLabel _mainIsControllerLabel;
        OpLabel _disableAimLabel;

        private readonly AimMod _mod;
        private readonly ManualLogSource _log;

        public AimOptions(AimMod mod, ManualLogSource log)
        {
            _mod = mod;
            _log = log;
            // Index 0 is the default, so controllerAimMode starts as the joystick-mouse mode.
            aimModes = ["Joystick Mouse", "Directional Joystick aim"];
            controllerAimMode = config.Bind("controllerAimMode", aimModes[0]);
            defaultAim = config.Bind("defaultAim", true);
            mainIsController = config.Bind("mainIsController", false);
            disableAim = config.Bind("disableAim", false);

            // One priority key per player slot, in order from player 1 to player 4; PlayerPatch
            // compares each against Input.GetKey every player update.
            priorityBind1 = config.Bind("priorityBind1", KeyCode.Space);
            priorityBind2 = config.Bind("priorityBind2", KeyCode.Alpha2);
            priorityBind3 = config.Bind("priorityBind3", KeyCode.KeypadEnter);
            priorityBind4 = config.Bind("priorityBind4", KeyCode.KeypadPeriod);


        }

        public override void Initialize()
        {
            base.Initialize();
            var optionsTab = new OpTab(this, "Options");
            Tabs = [optionsTab];
            optionsTab.AddItems([new OpLabel(6,570,"Options",true){verticalAlignment = OpLabel.LabelVAlignment.Top} ]);

            _defaultAimLabel = new OpLabel(new Vector2(50, 540), new Vector2(200, 24), "Default aim on regular throw bind", FLabelAlignment.Right);
            _defaultAim = new OpCheckBox(defaultAim, new Vector2(16, 540)) { description = "Enable to use default aim with your regular throw key, left click will still throw towards the mouse. Keep disabled to only use mouse aim" };
            optionsTab.AddItems([_defaultAimLabel, _defaultAim]);

            _disableAimLabel = new OpLabel(new Vector2(320, 540), new Vector2(200, 24), "Disable aiming but keep mouse binds", FLabelAlignment.Right);
            _disableAim = new OpCheckBox(disableAim, new Vector2(286, 540)) { description = "Turns off aiming functionality, use this setting to play the game normally but keep mouse throw/pickup and priority still bound" };
            optionsTab.AddItems([_disableAimLabel, _disableAim]);

            _mainIsControllerLabel = new OpLabel(new Vector2(50, 510), new Vector2(200, 24), "Controller player always uses mouse aim", FLabelAlignment.Right);
            _mainIsController = new OpCheckBox(mainIsController, new Vector2(16, 510)) { description = "Additional setting allowing controller players to throw towards the mouse instead of using default aim, regardless of aim priority. Keyboard users can still use default and mouse aim" };
            optionsTab.AddItems([_mainIsControllerLabel, _mainIsController]);




            optionsTab.AddItems(new OpLabel(146, 465, "Player 1 bind priority key", true));
            optionsTab.AddItems(new OpKeyBinder(priorityBind1, new Vector2(16, 465), new Vector2(120, 20))
            { description = "Set Player 1 bind for mouse aim prority (player needs priority to use mouse buttons)" });

            optionsTab.AddItems(new OpLabel(146, 430, "Player 2 bind priority key", true));
            optionsTab.AddItems(new OpKeyBinder(priorityBind2, new Vector2(16, 430), new Vector2(120, 20))
            { description = "Set Player 2 bind for mouse aim prority (player needs priority to use mouse buttons)" });

            optionsTab.AddItems(new OpLabel(146, 395, "Player 3 bind priority key", true));
            optionsTab.AddItems(new OpKeyBinder(priorityBind3, new Vector2(16, 395), new Vector2(120, 20))
            { description = "Set Player 3 bind for mouse aim prority (player needs priority to use mouse buttons)" });

            optionsTab.AddItems(new OpLabel(146, 360, "Player 4 bind priority key", true));
            optionsTab.AddItems(new OpKeyBinder(priorityBind4, new Vector2(16, 360), new Vector2(120, 20))
            { description = "Set Player 4 bind for mouse aim prority (player needs priority to use mouse buttons)" });

        }

        /// <summary>
        /// Runs the checkbox rules in a fixed order so that later rules override earlier ones; for
        /// example, with disable-aim ticked, the third block clears and greys default aim, so the
        /// first block is skipped on the next frame and both checkboxes stay grey.
        /// </summary>
        public override void Update()
        {
            base.Update();

            // The controls exist only after Initialize has built the tab.
            if (_defaultAim == null) return;

            bool hasDefaultAim = _defaultAim.GetValueBool();
            bool hasDisableAim = _disableAim.GetValueBool();

            // Re-enables the controls once disable-aim is cleared or default aim is on, undoing
            // greying left by an earlier frame.
            if (hasDefaultAim || !hasDisableAim)
            {
               
                _defaultAim.greyedOut = false;
                _mainIsController.greyedOut = false;
                _mainIsControllerLabel.alpha = 1;
                _defaultAimLabel.alpha = 1;
                

            }
            // The controller-mouse option is forced off and greyed whenever default aim is off.
            if (!hasDefaultAim)  
            {
              
                _mainIsController.SetValueBool(false);
                _mainIsControllerLabel.alpha = .5f;
                _mainIsController.greyedOut = true;


            }
            // Disable-aim takes precedence over both other settings by switching them off and
            // greying them.
            if (hasDisableAim)
            {
                _mainIsController.SetValueBool(false);
                _mainIsControllerLabel.alpha = .5f;
                _mainIsController.greyedOut = true;

                _defaultAim.SetValueBool(false);
                _defaultAimLabel.alpha = .5f;
                _defaultAim.greyedOut = true;
            }

        }
    }
}
