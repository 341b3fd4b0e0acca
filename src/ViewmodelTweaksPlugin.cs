/*
 * The plugin that BepInEx starts. Awake binds the three weapon slots from the config file and
 * registers the page; every frame Update keeps the page's blocks in step with the slots. The file
 * is written once per change through Changed, not once per entry set.
 */
using System.Linq;
using BepInEx;
using BepInEx.Configuration;

namespace ViewmodelTweaks
{
    [BepInPlugin("brarafen.straftat.viewmodeltweaks", "Viewmodel Tweaks", "1.0.0")]
    public sealed class ViewmodelTweaksPlugin : BaseUnityPlugin
    {
        internal static Slot[] Slots;

        private static ConfigFile config;

        private void Awake()
        {
            config = Config;
            Config.SaveOnConfigSet = false;
            Slots = Enumerable.Range(1, 3).Select(i => Bind("Slot " + i)).ToArray();
            Config.Save();
            Menu.Register();
        }

        private Slot Bind(string section) => new Slot
        {
            Weapon = Config.Bind(section, "Weapon", Weapon.None, "The weapon; None leaves the slot unused."),
            Fov = Config.Bind(section, "Viewmodel FOV", 60f, "Viewmodel field of view."),
            X = Config.Bind(section, "Viewmodel X Offset", 0f, "Sideways."),
            Y = Config.Bind(section, "Viewmodel Y Offset", 0f, "Upward."),
            Z = Config.Bind(section, "Viewmodel Z Offset", 0f, "Forward."),
            NoArms = Config.Bind(section, "Invisible Arms", false, "Hides the arms.")
        };

        private void Update() => Menu.Keep();

        internal static void Changed() => config.Save();
    }
}
