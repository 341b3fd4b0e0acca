/*
 * One test a job, the mod loaded as BepInEx loads it and its page used as a user would, each in a
 * fresh folder. Slot k's eight widgets stand from place 8k (header, weapon, FOV, X, Y, Z, arms,
 * remove); the add button at 24.
 */
using System.IO;
using System.Linq;
using BepInEx;
using ModMenu.Behaviours.OptionList.Dummies;
using ModMenu.Behaviours.OptionList.ValueControllers;
using ModMenu.Mods;
using UnityEngine;
using ViewmodelTweaks;
using Xunit;

public sealed class ModTests
{
    private const int Add = 24;
    /// <summary>
    /// The stub config file lives at BepInEx/config/&lt;GUID&gt;.cfg under the current folder, so
    /// this path points into the test's own temp folder.
    /// </summary>
    private const string ConfigPath = "BepInEx/config/brarafen.straftat.viewmodeltweaks.cfg";
    private GameObject host;
    private Mod mod;
    private Transform page;

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts in a fresh empty folder and
    /// sees only the files it writes itself.
    /// </summary>
    public ModTests() => Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);

    /// <summary>
    /// The field is static and each Awake replaces it, so after a second Load this gives the new
    /// plugin's slots.
    /// </summary>
    private static Slot[] Slots => ViewmodelTweaksPlugin.Slots;

    /// <summary>
    /// The file must be written before AddComponent, because the plugin's ConfigFile reads it in
    /// the constructor and Awake then binds from what was read.
    /// </summary>
    private void Load(string config = null)
    {
        if (config != null)
        {
            Directory.CreateDirectory("BepInEx/config");
            File.WriteAllText(ConfigPath, config);
        }
        host = new GameObject();
        mod = new Mod(host.AddComponent<ViewmodelTweaksPlugin>());
    }

    private void Open(string config = null)
    {
        Load(config);
        page = mod.Open();
    }

    private GameObject At(int place) => page.Cast<Transform>().ElementAt(place).gameObject;
    private string Header(int slot) => At(8 * slot).GetComponent<TextDummy>().Text;
    /// <summary>
    /// This counts activeSelf, not activeInHierarchy, so closing the page, which deactivates only
    /// the root, does not by itself lower the count.
    /// </summary>
    private int Visible(int slot) => Enumerable.Range(8 * slot, 8).Count(i => At(i).activeSelf);
    private void Click(int place) => At(place).GetComponent<ButtonDummy>().Click();
    /// <summary>
    /// Input parses the text as the config file would and applies the widget's limit before calling
    /// the setter.
    /// </summary>
    private void Set(int place, string value) => At(place).GetComponent<BoxedValueController>().Input(value);

    /// <summary>
    /// This plugin binds no entries, so its config has nothing to list.
    /// </summary>
    [BepInPlugin("other.plugin", "Other", "1.0.0")]
    public sealed class OtherPlugin : BaseUnityPlugin
    {
    }

    [Fact]
    public void ListsTheModThoughAllItsEntriesAreHidden()
    {
        Load();
        Assert.True(mod.HasAnyConfigs);
        Assert.False(new Mod(new GameObject().AddComponent<OtherPlugin>()).HasAnyConfigs);
    }

    [Fact]
    public void PageShowsUsedSlotsUnderTheirWeaponsLabel()
    {
        // Slot 1 takes its weapon from this file text and slots 2 and 3 keep the default None.
        Open("[Slot 1]\nWeapon = AssaultRifle\n");
        Assert.Equal("Assault Rifle", Header(0));
        Assert.Equal(new[] { 8, 0, 0 }, new[] { Visible(0), Visible(1), Visible(2) });
        Assert.True(At(Add).activeSelf);
    }

    [Fact]
    public void AddFillsTheFirstFreeSlotAndResetsAReusedOne()
    {
        Open("[Slot 2]\nWeapon = Pistol\n");
        Click(Add);
        // Slot 1 is the first free slot here, and it gets Revolver while slot 2 already holds
        // Pistol.
        Assert.Equal(Weapon.Revolver, Slots[0].Weapon.Value);
        Assert.Equal("Revolver", Header(0));
        Assert.Contains("Weapon = Revolver", File.ReadAllText(ConfigPath));

        Set(2, "90");
        // Place 7 is slot 1's remove button, so the Add that follows reuses that slot, and its FOV
        // of 90 goes back to the default 60.
        Click(7);
        Click(Add);
        Assert.Equal(60f, Slots[0].Fov.Value);
        Assert.Equal(60f, At(2).GetComponent<BoxedValueController>().Shown);

        Click(Add);
        Assert.False(At(Add).activeSelf);
        // This click reaches a hidden button, because Click runs the handler whether or not the
        // button is shown, and the slots stay as they were.
        Click(Add);
        Assert.Equal(new[] { Weapon.Revolver, Weapon.Pistol, Weapon.Shotgun }, Slots.Select(s => s.Weapon.Value));
    }

    [Fact]
    public void WeaponDropdownRelabelsOrHidesTheBlock()
    {
        Open();
        Click(Add);
        Set(1, "SniperRifle");
        Assert.Equal("Sniper Rifle", Header(0));
        Assert.Contains("Weapon = SniperRifle", File.ReadAllText(ConfigPath));

        // With None the block is hidden, but its header keeps the last label.
        Set(1, "None");
        Assert.Equal(0, Visible(0));
        Assert.Equal("Sniper Rifle", Header(0));
    }

    [Fact]
    public void ValuesAreKeptInRangeAndComeBackAfterALoad()
    {
        Open();
        Click(Add);
        // The reload shows 200 kept at 120.
        Set(2, "200");
        Set(3, "-1.5");
        Set(6, "true");
        // A second Load builds a new plugin whose ConfigFile rereads the saved file, so these
        // values come back from disk.
        Load();
        Assert.Equal(120f, Slots[0].Fov.Value);
        Assert.Equal(-1.5f, Slots[0].X.Value);
        Assert.True(Slots[0].NoArms.Value);
    }

    [Fact]
    public void RemoveFreesTheSlotAndBringsBackTheAddButton()
    {
        Open();
        Click(Add);
        Click(Add);
        Click(Add);
        // Place 15 is 8·1 + 7, the remove button of slot 2.
        Click(15);
        Assert.Equal(Weapon.None, Slots[1].Weapon.Value);
        Assert.Equal(0, Visible(1));
        Assert.True(At(Add).activeSelf);
    }

    [Fact]
    public void EachFrameKeepsAnOpenPageInStepAndLeavesAClosedOneAlone()
    {
        Open();
        Click(Add);
        Click(Add);
        Click(Add);
        // This changes the entry directly, without the page, so only the frame's Update can bring
        // the page in step.
        Slots[0].Weapon.Value = Weapon.None;
        host.SendMessage("Update");
        Assert.Equal(0, Visible(0));
        Assert.True(At(Add).activeSelf);

        mod.Close();
        Slots[1].Weapon.Value = Weapon.None;
        host.SendMessage("Update");
        // While the page is closed, slot 2's block keeps all eight widgets although its weapon is
        // now None.
        Assert.Equal(8, Visible(1));
    }
}
