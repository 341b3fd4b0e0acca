/*
 * Holds one weapon slot's config entries. A slot counts as used while its weapon is anything but
 * None, and Entries lists all six entries so they can be hidden together.
 */
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ViewmodelTweaks
{
    internal sealed class Slot
    {
        internal ConfigEntry<Weapon> Weapon;
        internal ConfigEntry<float> Fov, X, Y, Z;
        internal ConfigEntry<bool> NoArms;

        /// <summary>
        /// A slot still at the enum's default weapon counts as unused.
        /// </summary>
        internal bool Used => Weapon.Value != ViewmodelTweaks.Weapon.None;

        /// <summary>
        /// Builds a fresh array on each access.
        /// </summary>
        internal IEnumerable<ConfigEntryBase> Entries => new ConfigEntryBase[] { Weapon, Fov, X, Y, Z, NoArms };
    }
}
