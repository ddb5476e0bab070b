// Stand-in for the game's Remix options menu (Menu.Remix.MixedUI): configurables, tabs and widgets.
// A checkbox reads and writes its configurable directly, as if each change were saved at once.
using System.Collections.Generic;
using UnityEngine;

namespace Menu.Remix.MixedUI
{
    public class Configurable<T>(T defaultValue)
    {
        public T Value = defaultValue;
    }

    public class ConfigHolder
    {
        /// <summary>
        /// The key is ignored and every call makes a new configurable; Remix uses the key to name
        /// the value in the mod's saved config.
        /// </summary>
        public Configurable<T> Bind<T>(string key, T defaultValue) => new(defaultValue);
    }

    public class OptionInterface
    {
        public readonly ConfigHolder config = new();
        public OpTab[] Tabs;

        public virtual void Initialize()
        {
        }

        public virtual void Update()
        {
        }
    }

    public class OpTab(OptionInterface owner, string name)
    {
        public readonly List<UIelement> items = [];

        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class UIelement
    {
        public string description;
    }

    public class OpLabel : UIelement
    {
        public enum LabelVAlignment
        {
            Top,
        }

        public readonly string text;
        public LabelVAlignment verticalAlignment;
        public float alpha = 1f;

        public OpLabel(float posX, float posY, string text, bool bigText)
        {
            this.text = text;
        }

        public OpLabel(Vector2 pos, Vector2 size, string text, FLabelAlignment alignment)
        {
            this.text = text;
        }
    }

    public class OpCheckBox(Configurable<bool> config, Vector2 pos) : UIelement
    {
        public readonly Configurable<bool> cfgEntry = config;
        public bool greyedOut;
    }

    public class OpKeyBinder(Configurable<KeyCode> config, Vector2 pos, Vector2 size) : UIelement
    {
        public readonly Configurable<KeyCode> cfgEntry = config;
    }

    public static class MachineConnector
    {
        static readonly Dictionary<string, OptionInterface> registered = [];

        public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;

        public static OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out var oi) ? oi : null;
    }
}

namespace Menu.Remix.MixedUI.ValueTypes
{
    public static class ValueBool
    {
        public static bool GetValueBool(this OpCheckBox box) => box.cfgEntry.Value;

        public static void SetValueBool(this OpCheckBox box, bool value) => box.cfgEntry.Value = value;
    }
}
