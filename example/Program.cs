/*
 * The example host, in BepInEx's and the mod menu's place: starts and lists the mod, then takes
 * commands (open, close, click N, set N VALUE, quit), each followed by one frame and, while the
 * page is open, its description and visible widgets by their place under the page root.
 */
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using ModMenu.Behaviours.OptionList;
using ModMenu.Behaviours.OptionList.Dummies;
using ModMenu.Behaviours.OptionList.ValueControllers;
using ModMenu.Mods;
using UnityEngine;
using ViewmodelTweaks;

var host = new GameObject();
var mod = new Mod(host.AddComponent<ViewmodelTweaksPlugin>());
Console.WriteLine($"{typeof(ViewmodelTweaksPlugin).GetCustomAttribute<BepInPlugin>().GUID} listed in the mod menu: {mod.HasAnyConfigs}");

Transform page = null;
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words[0])
        {
            case "open": page = mod.Open(); break;
            case "close": mod.Close(); break;
            case "click": Widget<ButtonDummy>(words[1]).Click(); break;
            case "set": Widget<BoxedValueController>(words[1]).Input(words[2]); break;
            default: throw new FormatException();
        }
    }
    catch (Exception)
    {
        Console.WriteLine($"can't do: {line}");
    }

    host.SendMessage("Update");
    if (page != null && page.gameObject.activeSelf)
    {
        Console.WriteLine(mod.Description);
        var place = 0;
        foreach (Transform child in page)
        {
            if (child.gameObject.activeSelf)
                Console.WriteLine($"{place} {child.gameObject.GetComponent<OptionBehaviour>()}");
            place++;
        }
    }
}

// The widget at place N on the open page, if it is shown and of the kind asked for.
T Widget<T>(string place) where T : class =>
    page.Cast<Transform>().ElementAt(int.Parse(place)).gameObject is var widget && widget.activeInHierarchy && widget.GetComponent<T>() is T found
        ? found
        : throw new ArgumentException(place);
