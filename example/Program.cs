/*
 * Plays the host's part and no more: loads the plugin as BepInEx's chainloader does, builds the
 * game's data from a list of meads (example/meads.txt, or the file named by the first argument),
 * runs the game's start in the game's order, prints every recipe at the mead ketill, then destroys
 * the plugin as the game does on quit.
 */
using System;
using System.IO;
using System.Linq;
using JALVATOR.MeadMixing;
using UnityEngine;

// 1. The chainloader adds the plugin to a GameObject, which runs its Awake.
var plugin = new GameObject("BepInEx_Manager").AddComponent<MeadMixingPlugin>();

// 2. The game's data: for each mead, the mead, its base, the base's recipe at the ketill from an
// ingredient the player has never held, and the fermenter's conversion of the base into the mead.
var ketill = new GameObject("piece_MeadCauldron").AddComponent<CraftingStation>();
ketill.m_name = "$piece_meadcauldron";
var honey = Item("Honey", ItemDrop.ItemData.ItemType.Material);
var data = new GameObject("ObjectDB_Data").AddComponent<ObjectDB>();
data.m_items.Add(honey.gameObject);
var fermenter = new GameObject("fermenter").AddComponent<Fermenter>();
var player = new GameObject("Player").AddComponent<Player>();
player.m_knownStations[ketill.m_name] = 1;
foreach (var line in File.ReadAllLines(args.Length > 0 ? args[0] : "example/meads.txt"))
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    if (words.Length == 0)
    {
        continue;
    }
    var mead = Item(words[0], ItemDrop.ItemData.ItemType.Consumable);
    mead.m_itemData.m_shared.m_consumeStatusEffect = ScriptableObject.CreateInstance<StatusEffect>();
    var meadBase = Item("Base" + words[0], ItemDrop.ItemData.ItemType.Material);
    var recipe = ScriptableObject.CreateInstance<Recipe>();
    recipe.name = "Recipe_" + meadBase.name;
    recipe.m_item = meadBase;
    recipe.m_amount = 1;
    recipe.m_enabled = true;
    recipe.m_craftingStation = ketill;
    recipe.m_minStationLevel = 1;
    recipe.m_resources = [new Piece.Requirement { m_resItem = honey, m_amount = 10 }];
    data.m_items.AddRange([mead.gameObject, meadBase.gameObject]);
    data.m_recipes.Add(recipe);
    fermenter.m_conversion.Add(new Fermenter.ItemConversion { m_from = meadBase, m_to = mead });
    if (words.Contains("held"))
    {
        player.m_knownMaterial.Add(mead.m_itemData.m_shared.m_name);
    }
    if (words.Contains("brewed"))
    {
        player.m_knownRecipes.Add(meadBase.m_itemData.m_shared.m_name);
    }
}

// 3. The game's start: the scene and Game wake, the menu's database wakes and copies the data, the
// local player is set and spawns, and the update loop refreshes the recipes the player knows.
new GameObject("_NetScene").AddComponent<ZNetScene>().m_prefabs.Add(fermenter.gameObject);
new GameObject("_GameMain").AddComponent<Game>();
new GameObject("_ObjectDB").AddComponent<ObjectDB>().CopyOtherDB(data);
Player.m_localPlayer = player;
player.OnSpawned();
player.UpdateKnownRecipesList();

// 4. Every recipe at the ketill, and whether the player knows it.
foreach (var recipe in ObjectDB.instance.m_recipes.Where(r => r.m_craftingStation == ketill))
{
    var ingredients = string.Join(", ", recipe.m_resources.Select(r => $"{r.m_amount} {r.m_resItem.name}"));
    var known = player.m_knownRecipes.Contains(recipe.m_item.m_itemData.m_shared.m_name);
    Console.WriteLine($"{recipe.name}: {ingredients} -> {recipe.m_amount} {recipe.m_item.name} " +
        $"at {recipe.m_craftingStation.name}, {(known ? "known" : "not known")}");
}

// 5. Quitting destroys the plugin.
UnityEngine.Object.Destroy(plugin);
Console.WriteLine($"After the plugin is destroyed the database holds {ObjectDB.instance.m_recipes.Count} recipes.");

static ItemDrop Item(string name, ItemDrop.ItemData.ItemType type)
{
    var item = new GameObject(name).AddComponent<ItemDrop>();
    item.m_itemData.m_shared.m_name = "$item_" + name.ToLowerInvariant();
    item.m_itemData.m_shared.m_itemType = type;
    return item;
}
