/*
 * Builds the settings page for the weapon slots and makes the menu list this mod even though all
 * its entries are hidden. Register must run first: it hides the raw entries, registers Build and
 * resolves the reflected fields the patch reads. Build lays out one block of widgets per slot and
 * hands the blocks to Menu to show or hide. It also stores a per-slot adder that the add button
 * uses to fill the first free slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using HarmonyLib;
using ModMenu.Behaviours.OptionList.ValueControllers;
using ModMenu.Api;
using UnityEngine;

namespace ViewmodelTweaks
{
    internal static class Page
    {
        /// <summary>
        /// One closure per slot, replaced on each build so that it redraws the widgets of the
        /// current page.
        /// </summary>
        private static readonly Dictionary<Slot, Action> Adders = new Dictionary<Slot, Action>();

        internal static void Register()
        {
            // Each slot's six entries are shown only through the custom page, not the default
            // list.
            ModMenuCustomisation.HideEntries(ViewmodelTweaksPlugin.Slots.SelectMany(s => s.Entries));
            ModMenuCustomisation.SetPluginDescription("Viewmodel FOV, position, sway and bob, with values per weapon. Below: weapons with their own values; every other weapon uses the general ones.");
            ModMenuCustomisation.RegisterContentBuilder(Build);

            // A recognised mod gets a page of its own without any entries, but hidden
            // ones don't count as entries. Patched to count this mod too.
            var mod = AccessTools.TypeByName("ModMenu.Mods.Mod");
            info = AccessTools.Field(mod, "info");
            guid = AccessTools.Field(info.FieldType, "guid");
            new Harmony("brarafen.straftat.viewmodeltweaks.menu").Patch(AccessTools.PropertyGetter(mod, "HasAnyConfigs"),
                postfix: new HarmonyMethod(typeof(Page), nameof(HasOptions)));
        }

        /// <summary>
        /// Filled in Register before the patch is applied, since HasOptions reads them on every
        /// call.
        /// </summary>
        private static FieldInfo info, guid;

        /// <summary>
        /// Postfix on the getter: a true result is left alone, and a false one becomes true only
        /// for the mod whose info guid matches this plugin's id.
        /// </summary>
        private static void HasOptions(object __instance, ref bool __result)
        {
            if (__result)
                return;
            if ((string)guid.GetValue(info.GetValue(__instance)) == "brarafen.straftat.viewmodeltweaks")
                __result = true;
        }

        internal static void HideOld(ConfigEntryBase[] entries) => ModMenuCustomisation.HideEntries(entries);

        private static void Build(OptionListContext c)
        {
            // Build can run again for a new page, so the lists from an earlier page are dropped
            // before this page's widgets are added.
            Menu.Rows.Clear();

            foreach (var slot in ViewmodelTweaksPlugin.Slots)
            {
                var slotHead = c.AppendHeader(Weapons.Label(slot.Weapon.Value));
                var slotRows = new List<GameObject> { slotHead.gameObject };
                // The sliders exist once, so adding a weapon can reset them without
                // building the page again.
                var refresh = new List<Action>();

                // Choosing None keeps the old header text; Refresh then hides the whole block,
                // since the slot no longer counts as used.
                var pick = c.AppendDropdown<Weapon>("Weapon", () => slot.Weapon.Value, v =>
                {
                    slot.Weapon.Value = v;
                    if (v != Weapon.None)
                        slotHead.Text = Weapons.Label(v);
                    ViewmodelTweaksPlugin.Changed();
                    Menu.Refresh();
                });
                slotRows.Add(pick.gameObject);
                refresh.Add(pick.UpdateAppearance);

                // FOV ranges from 30 to 120, and the three offsets from -5 to 5.
                refresh.Add(Slider(c, slotRows, "Viewmodel FOV", slot.Fov, 30f, 120f).UpdateAppearance);
                refresh.Add(Slider(c, slotRows, "Viewmodel X Offset", slot.X, -5f, 5f).UpdateAppearance);
                refresh.Add(Slider(c, slotRows, "Viewmodel Y Offset", slot.Y, -5f, 5f).UpdateAppearance);
                refresh.Add(Slider(c, slotRows, "Viewmodel Z Offset", slot.Z, -5f, 5f).UpdateAppearance);
                var hide = c.AppendCheckbox("Invisible Arms", () => slot.NoArms.Value, v =>
                {
                    slot.NoArms.Value = v;
                    ViewmodelTweaksPlugin.Changed();
                });
                slotRows.Add(hide.gameObject);
                refresh.Add(hide.UpdateAppearance);

                // Clearing the weapon frees the slot for the add button; its other values stay
                // until an adder resets them.
                var remove = c.AppendButton("", "remove", () =>
                {
                    slot.Weapon.Value = Weapon.None;
                    ViewmodelTweaksPlugin.Changed();
                    Menu.Refresh();
                });
                slotRows.Add(remove.gameObject);

                Menu.Rows.Add(new KeyValuePair<Slot, List<GameObject>>(slot, slotRows));

                Adders[slot] = delegate
                {
                    // Takes the first weapon in enum order that no slot holds; if the first two
                    // non-None weapons are taken, the third is chosen.
                    var weapon = Enum.GetValues(typeof(Weapon)).Cast<Weapon>()
                        .FirstOrDefault(w => w != Weapon.None && ViewmodelTweaksPlugin.Slots.All(o => o.Weapon.Value != w));
                    if (weapon == Weapon.None)
                        return;
                    // Weapon is left out of the reset, so a weapon removed earlier does not bring
                    // its old values back into the reused slot.
                    foreach (var entry in new ConfigEntryBase[] { slot.Fov, slot.X, slot.Y, slot.Z, slot.NoArms })
                        entry.BoxedValue = entry.DefaultValue;
                    slot.Weapon.Value = weapon;
                    slotHead.Text = Weapons.Label(weapon);
                    // The widgets still show the old values, so each one redraws from its entry.
                    foreach (var action in refresh)
                        action();
                };
            }

            // With three slots where only the first holds a weapon, pressing this fills the
            // second; with no free slot it does nothing.
            Menu.AddRow = c.AppendButton("Add a weapon", "+", () =>
            {
                var slot = ViewmodelTweaksPlugin.Slots.FirstOrDefault(s => !s.Used);
                if (slot == null)
                    return;
                Adders[slot]();
                ViewmodelTweaksPlugin.Changed();
                Menu.Refresh();
            }).gameObject;
            // Sets the starting visibility, so the blocks of unused slots start hidden.
            Menu.Refresh();
        }

        /// <summary>
        /// Adds a slider bound to a float entry and records its object in the slot's widget list.
        /// It returns the slider so the caller can redraw it after a reset.
        /// </summary>
        private static BoxedValueController Slider(OptionListContext c, List<GameObject> rows, string name, ConfigEntry<float> entry, float min, float max)
        {
            var slider = c.AppendNumericSlider(name, () => entry.Value, v =>
            {
                entry.Value = v;
                ViewmodelTweaksPlugin.Changed();
            }, min, max);
            rows.Add(slider.gameObject);
            return slider;
        }
    }
}
