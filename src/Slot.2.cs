/*
 * Holds one slot's config entries, reports whether a weapon is assigned, and yields every entry
 * together.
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
        internal bool Used => this.Weapon.Value != default(ViewmodelTweaks.Weapon);
        /// <summary>
        /// Builds a fresh array on each access.
        /// </summary>
        internal IEnumerable<ConfigEntryBase> Entries => new ConfigEntryBase[] { this.Weapon, this.Fov, this.X, this.Y, this.Z, this.NoArms };
    }
}
