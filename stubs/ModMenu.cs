/*
 * Stand-in for ModMenu, the game's mod menu mod, as a small working replacement: hidden entries,
 * plugin descriptions and content builders, an option list that lays its widgets out under a page
 * root, and the mod record that says whether a plugin is listed and opens and closes its page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Configuration;
using ModMenu.Api;
using ModMenu.Behaviours.OptionList;
using ModMenu.Behaviours.OptionList.Dummies;
using ModMenu.Behaviours.OptionList.ValueControllers;
using UnityEngine;

namespace ModMenu.Api
{
    public static class ModMenuCustomisation
    {
        internal static readonly HashSet<ConfigEntryBase> Hidden = new HashSet<ConfigEntryBase>();
        internal static readonly Dictionary<Assembly, string> Descriptions = new Dictionary<Assembly, string>();
        internal static readonly Dictionary<Assembly, Action<OptionListContext>> Builders = new Dictionary<Assembly, Action<OptionListContext>>();

        public static void HideEntries(IEnumerable<ConfigEntryBase> entries) => Hidden.UnionWith(entries);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPluginDescription(string description) => Descriptions[Assembly.GetCallingAssembly()] = description;

        public static void RegisterContentBuilder(Action<OptionListContext> builder) => Builders[builder.Method.DeclaringType.Assembly] = builder;
    }

    public sealed class OptionListContext
    {
        private readonly Transform root;

        public OptionListContext(Transform root) => this.root = root;

        public TextDummy AppendHeader(string text) => Append<TextDummy>("", w => w.Text = text);

        public ButtonDummy AppendButton(string nameText, string buttonText, Action onClick) =>
            Append<ButtonDummy>(nameText, w => (w.ButtonText, w.OnClick) = (buttonText, onClick));

        public ValueController<T> AppendDropdown<T>(string name, Func<T> get, Action<T> set) where T : struct, Enum =>
            Append<ValueController<T>>(name, w => (w.Get, w.Set) = (get, set));

        public ValueController<float> AppendNumericSlider(string name, Func<float> get, Action<float> set, float min, float max) =>
            Append<ValueController<float>>(name, w => (w.Get, w.Set, w.Limit) = (get, set, v => Math.Clamp(v, min, max)));

        public ValueController<bool> AppendCheckbox(string name, Func<bool> get, Action<bool> set) =>
            Append<ValueController<bool>>(name, w => (w.Get, w.Set) = (get, set));

        // Each widget stands on a GameObject of its own, the next child of the root.
        private T Append<T>(string name, Action<T> fill) where T : OptionBehaviour, new()
        {
            var gameObject = new GameObject();
            gameObject.transform.SetParent(root);
            var widget = gameObject.AddComponent<T>();
            widget.Name = name;
            fill(widget);
            widget.UpdateAppearance();
            return widget;
        }
    }
}

namespace ModMenu.Behaviours.OptionList
{
    public abstract class OptionBehaviour : MonoBehaviour
    {
        public string Name;

        public virtual void UpdateAppearance()
        {
        }
    }
}

namespace ModMenu.Behaviours.OptionList.Dummies
{
    public sealed class TextDummy : OptionBehaviour
    {
        public string Text;

        public override string ToString() => Text;
    }

    public sealed class ButtonDummy : OptionBehaviour
    {
        public string ButtonText;
        internal Action OnClick;

        public void Click() => OnClick();

        public override string ToString() => $"{Name} [{ButtonText}]".Trim();
    }
}

namespace ModMenu.Behaviours.OptionList.ValueControllers
{
    public abstract class BoxedValueController : OptionBehaviour
    {
        // What the widget shows: the value the user last set, or its getter's at the last redraw.
        public object Shown { get; protected set; }

        // Sets the widget as the user would, from the text of a choice, a number or a tick.
        public abstract void Input(string text);

        public override string ToString() => $"{Name}: {ConfigText.Show(Shown)}";
    }

    public sealed class ValueController<T> : BoxedValueController
    {
        internal Func<T> Get;
        internal Action<T> Set;
        internal Func<T, T> Limit = v => v;

        public override void UpdateAppearance() => Shown = Get();

        public override void Input(string text)
        {
            var value = Limit((T)ConfigText.Parse(text, typeof(T)));
            Shown = value;
            Set(value);
        }
    }
}

namespace ModMenu.Mods
{
    public sealed class Mod
    {
        private readonly ModInfo info = new ModInfo();
        private readonly BaseUnityPlugin plugin;
        private Transform page;

        public Mod(BaseUnityPlugin plugin)
        {
            this.plugin = plugin;
            info.guid = plugin.GetType().GetCustomAttribute<BepInPlugin>().GUID;
        }

        public bool HasAnyConfigs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => plugin.Config.Any(e => !ModMenuCustomisation.Hidden.Contains(e));
        }

        public string Description => ModMenuCustomisation.Descriptions.TryGetValue(plugin.GetType().Assembly, out var text) ? text : "";

        // Opens the page on a new active root and runs the plugin's builder on it.
        public Transform Open()
        {
            page = new GameObject().transform;
            if (ModMenuCustomisation.Builders.TryGetValue(plugin.GetType().Assembly, out var build))
                build(new OptionListContext(page));
            return page;
        }

        public void Close() => page?.gameObject.SetActive(false);

        private sealed class ModInfo
        {
            internal string guid;
        }
    }
}
