/*
 * Tracks the widgets built for each weapon slot and keeps their visibility in step with which
 * slots hold a weapon. Page fills Rows and AddRow while it builds the page. Refresh then shows
 * exactly the blocks of used slots, and shows the add button only while a slot is free. Keep is a
 * lighter pass that only hides unused blocks and corrects the add button, and it does nothing
 * unless the page is on screen.
 */
using System.Collections.Generic;
using System.Linq;
using BepInEx.Configuration;
using UnityEngine;

namespace ViewmodelTweaks
{
    internal static class Menu
    {
        // Every slot's widgets, so they can be shown and hidden as they are used.
        internal static readonly List<KeyValuePair<Slot, List<GameObject>>> Rows = new List<KeyValuePair<Slot, List<GameObject>>>();

        /// <summary>
        /// Set by Page's build to the add-a-weapon button; it is null until a page has been built.
        /// </summary>
        internal static GameObject AddRow;

        internal static void Register() => Page.Register();

        internal static void HideOld(ConfigEntryBase[] entries) => Page.HideOld(entries);

        internal static void Keep()
        {
            if (Rows.Count == 0)
                return;

            var first = Rows[0].Value;
            // The first slot's header stands in for the whole page: if it has no parent or its
            // parent is inactive, nothing is changed.
            var header = first.Count > 0 ? first[0] : null;
            if (header == null || header.transform.parent == null || !header.transform.parent.gameObject.activeInHierarchy)
                return;

            foreach (var row in Rows)
            {
                if (row.Key.Used)
                    continue;

                foreach (var widget in row.Value)
                    if (widget != null && widget.activeSelf)
                        widget.SetActive(false);
            }

            // Toggles only when the state is wrong: active while every slot is used, or hidden
            // while one is free.
            if (AddRow != null && AddRow.activeSelf == ViewmodelTweaksPlugin.Slots.All(s => s.Used))
                AddRow.SetActive(!AddRow.activeSelf);
        }

        internal static void Refresh()
        {
            foreach (var row in Rows)
                foreach (var widget in row.Value)
                    if (widget != null && widget.activeSelf != row.Key.Used)
                        widget.SetActive(row.Key.Used);

            if (AddRow != null)
                AddRow.SetActive(!ViewmodelTweaksPlugin.Slots.All(s => s.Used));
        }
    }
}
