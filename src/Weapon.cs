/*
 * The weapons a slot can hold. None comes first, as the default: a slot at None is unused. Label
 * gives a weapon's name for a header, its words split.
 */
using System.Text.RegularExpressions;

namespace ViewmodelTweaks
{
    internal enum Weapon
    {
        None,
        Pistol,
        Revolver,
        Shotgun,
        AssaultRifle,
        SniperRifle
    }

    internal static class Weapons
    {
        internal static string Label(Weapon weapon) => Regex.Replace(weapon.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
    }
}
