/*
 * The game's side for each test, set up as the example sets it: a ketill known at level 1 by the
 * local player, a scene whose fermenter turns each mead's base into the mead, databases with one
 * game recipe at the ketill, the plugin's log caught from the console, and the plugin loaded as
 * BepInEx loads it. Dispose destroys the plugin and removes its settings file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ItemType = ItemDrop.ItemData.ItemType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALVATOR.MeadMixing.Tests;

public abstract class World : IDisposable
{
    protected const string ConfigPath = "BepInEx/config/jalvator.meadmixing.cfg";
    protected readonly StringWriter Log = new();
    protected readonly CraftingStation Ketill = new GameObject("piece_MeadCauldron").AddComponent<CraftingStation>();
    protected readonly Player Player = new GameObject("Player").AddComponent<Player>();
    private readonly Fermenter _fermenter = new GameObject("fermenter").AddComponent<Fermenter>();
    private MeadMixingPlugin _plugin;

    protected World()
    {
        if (Directory.Exists("BepInEx"))
        {
            Directory.Delete("BepInEx", true);
        }
        Console.SetOut(Log);
        ObjectDB.instance = null;
        new GameObject("_NetScene").AddComponent<ZNetScene>().m_prefabs.Add(_fermenter.gameObject);
        new GameObject("_GameMain").AddComponent<Game>();
        Ketill.m_name = "$piece_meadcauldron";
        Player.m_knownStations[Ketill.m_name] = 1;
        Player.m_localPlayer = Player;
    }

    public void Dispose()
    {
        if (_plugin != null)
        {
            Unload();
        }
        Directory.Delete("BepInEx", true);
    }

    protected void Load() => _plugin = new GameObject("BepInEx_Manager").AddComponent<MeadMixingPlugin>();

    protected void Unload()
    {
        UnityEngine.Object.Destroy(_plugin);
        _plugin = null;
    }

    /// <summary>A database, awake before it is filled, holding the game recipe and the meads.</summary>
    protected ObjectDB Database(params string[] meads)
    {
        var db = new GameObject("ObjectDB").AddComponent<ObjectDB>();
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = "Recipe_MeadBase";
        recipe.m_item = Item("MeadBase", ItemType.Material);
        recipe.m_enabled = true;
        recipe.m_craftingStation = Ketill;
        recipe.m_minStationLevel = 1;
        recipe.m_resources = [new Piece.Requirement { m_resItem = Item("Honey", ItemType.Material), m_amount = 1 }];
        db.m_recipes.Add(recipe);
        foreach (var name in meads)
        {
            Mead(db, name);
        }
        return db;
    }

    protected ItemDrop.ItemData.SharedData Mead(ObjectDB db, string name)
    {
        var mead = Item(name, ItemType.Consumable);
        mead.m_itemData.m_shared.m_consumeStatusEffect = ScriptableObject.CreateInstance<StatusEffect>();
        _fermenter.m_conversion.Add(new Fermenter.ItemConversion { m_from = Item("Base" + name, ItemType.Material), m_to = mead });
        db.m_items.Add(mead.gameObject);
        return mead.m_itemData.m_shared;
    }

    /// <summary>Every recipe after the game's, as weaker>stronger.</summary>
    protected static string Mixes(ObjectDB db) =>
        string.Join(" ", db.m_recipes.Skip(1).Select(r => $"{r.m_resources[0].m_resItem.name}>{r.m_item.name}"));

    protected void Hold(string item) => Player.m_knownMaterial.Add("$" + item);

    protected void Brew(string mead) => Player.m_knownRecipes.Add("$Base" + mead);

    protected bool Discover(Recipe recipe) => Player.HaveRequirements(recipe, true, 0);

    private static ItemDrop Item(string name, ItemType type)
    {
        var item = new GameObject(name).AddComponent<ItemDrop>();
        item.m_itemData.m_shared.m_name = "$" + name;
        item.m_itemData.m_shared.m_itemType = type;
        return item;
    }
}
