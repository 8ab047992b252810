/*
 * Builds one recipe per step between neighbouring strengths of a mead kind, costing three of the
 * weaker and made at the station named by MeadKetill. Rebuild finds that station and derives the
 * steps from item names. Only if the steps differ from the recipes it last added does it remove
 * those and add fresh ones, tracking them in a list and a set. RemoveAll undoes this against the
 * database they went into. The set also keeps the station search and the discovery check from
 * mistaking these recipes for the game's.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALVATOR.MeadMixing;

internal static class MixRecipes
{
    internal const int Amount = 3;
    private const string RecipePrefix = "Recipe_JALVATOR_MeadMixing_";
    private const string MeadKetill = "piece_MeadCauldron";
    private const int LingeringTier = 3;

    // Index is the tier, kind is what's left of the name.
    private static readonly string[][] Tiers =
    [
        ["Minor", "Lesser", "Small"],
        ["Medium"],
        ["Major", "Greater", "Large"],
        ["Lingering"],
    ];

    /// <summary>
    /// Ours keeps the order the steps were added in, which Same compares against; OurSet serves the
    /// membership tests for IsOurs and the removal filter.
    /// </summary>
    private static readonly List<Recipe> Ours = new();
    private static readonly HashSet<Recipe> OurSet = new();
    /// <summary>
    /// The database the current recipes were added to, so RemoveAll takes them out of that one even
    /// after another database has become current.
    /// </summary>
    private static ObjectDB _db;
    /// <summary>
    /// Set once and never reset, so a missing station warns a single time for the life of the
    /// process even though Rebuild runs on every load and spawn.
    /// </summary>
    private static bool _warnedNoStation;

    internal static bool IsOurs(Recipe recipe) =>
        recipe != null && OurSet.Contains(recipe);

    internal static void Rebuild(ObjectDB db)
    {
        if (db == null || db.m_items == null || db.m_items.Count == 0 || db.m_recipes == null)
        {
            return;
        }

        var station = FindKetill(db);
        if (station == null)
        {
            if (!_warnedNoStation)
            {
                _warnedNoStation = true;
                MeadMixingPlugin.Log.LogWarning(
                    $"No recipe is made at {MeadKetill}; no mixes added.");
            }
            return;
        }

        var steps = FindSteps(db);
        // The same database with identical steps and station in the same order means the added
        // recipes are still current, so nothing is torn down.
        if (db == _db && Same(steps, station))
        {
            return;
        }

        RemoveAll();
        _db = db;
        foreach (var (weaker, stronger) in steps)
        {
            var recipe = ScriptableObject.CreateInstance<Recipe>();
            recipe.name = RecipePrefix + stronger.name;
            recipe.m_item = stronger;
            recipe.m_amount = 1;
            recipe.m_enabled = true;
            recipe.m_qualityResultAmountMultiplier = 1;
            recipe.m_craftingStation = station;
            recipe.m_repairStation = null;
            recipe.m_minStationLevel = 1;
            recipe.m_resources = [new Piece.Requirement
            {
                m_resItem = weaker,
                m_amount = Amount,
                m_amountPerLevel = 0,
                m_recover = true
            }];
            Ours.Add(recipe);
            OurSet.Add(recipe);
        }
        // The whole list is added after the loop; RemoveAll has already taken ours out of any
        // earlier database.
        db.m_recipes.AddRange(Ours);
        if (Player.m_localPlayer != null && Game.instance != null)
        {
            Player.m_localPlayer.UpdateKnownRecipesList();
        }
    }

    internal static void RemoveAll()
    {
        if (_db != null && _db.m_recipes != null)
        {
            // Removal goes by reference through the set, so a game recipe with the same name
            // stays.
            _db.m_recipes.RemoveAll(r => OurSet.Contains(r));
        }
        foreach (var recipe in Ours)
        {
            if (recipe != null)
            {
                UnityEngine.Object.Destroy(recipe);
            }
        }
        Ours.Clear();
        OurSet.Clear();
        _db = null;
    }

    private static bool Same(List<KeyValuePair<ItemDrop, ItemDrop>> steps,
        CraftingStation station)
    {
        if (steps.Count != Ours.Count)
        {
            return false;
        }
        for (var i = 0; i < steps.Count; i++)
        {
            var recipe = Ours[i];
            if (recipe == null || recipe.m_item != steps[i].Value
                || recipe.m_resources[0].m_resItem != steps[i].Key
                || recipe.m_craftingStation != station)
            {
                return false;
            }
        }
        return true;
    }

    private static CraftingStation FindKetill(ObjectDB db)
    {
        // The station is whatever the first recipe that uses it names.
        foreach (var recipe in db.m_recipes)
        {
            // Our own recipes also name this station, so skipping them means the station is found
            // only while a game recipe still uses it.
            if (recipe != null && recipe.m_craftingStation != null
                && recipe.m_craftingStation.name == MeadKetill && !OurSet.Contains(recipe))
            {
                return recipe.m_craftingStation;
            }
        }
        return null;
    }

    private static List<KeyValuePair<ItemDrop, ItemDrop>> FindSteps(ObjectDB db)
    {
        var byKind = new Dictionary<string, ItemDrop[]>();
        var kinds = new List<string>();
        foreach (var prefab in db.m_items)
        {
            var item = prefab != null ? prefab.GetComponent<ItemDrop>() : null;
            if (item == null || !IsMead(item.m_itemData.m_shared)
                || !TryTier(prefab.name, out var tier, out var kind)
                || tier == LingeringTier && !ModConfig.IncludeLingering.Value)
            {
                continue;
            }
            if (!byKind.TryGetValue(kind, out var tiers))
            {
                tiers = new ItemDrop[Tiers.Length];
                byKind.Add(kind, tiers);
                kinds.Add(kind);
            }
            // The first item found at a strength wins; a second, different one is logged and
            // dropped, and the same item met twice is passed over silently.
            if (tiers[tier] == null)
            {
                tiers[tier] = item;
            }
            else if (tiers[tier] != item)
            {
                MeadMixingPlugin.Log.LogWarning($"{prefab.name} and {tiers[tier].name} " +
                    $"are the same strength of {kind}; {prefab.name} is left out.");
            }
        }

        var steps = new List<KeyValuePair<ItemDrop, ItemDrop>>();
        foreach (var kind in kinds)
        {
            ItemDrop previous = null;
            // Steps link each present strength to the next present one, skipping gaps: a kind with
            // Minor, Major and Lingering gives Minor to Major and Major to Lingering.
            foreach (var mead in byKind[kind])
            {
                if (mead == null)
                {
                    continue;
                }
                if (previous != null)
                {
                    steps.Add(new KeyValuePair<ItemDrop, ItemDrop>(previous, mead));
                }
                previous = mead;
            }
        }
        return steps;
    }

    private static bool IsMead(ItemDrop.ItemData.SharedData shared)
    {
        // Consumable with a status effect, not a food.
        return shared.m_itemType == ItemDrop.ItemData.ItemType.Consumable
            && shared.m_consumeStatusEffect != null
            && shared.m_food <= 0
            && shared.m_foodStamina <= 0
            && shared.m_foodEitr <= 0;
    }

    /// <summary>
    /// Example: "MeadHealthMinor" finds "Minor" at 10, ending at the name's end, so tier is 0 and
    /// kind is "MeadHealth". A word followed by a lowercase letter, as "Small" in "Smaller", is
    /// skipped, and a name matching two tier words is rejected.
    /// </summary>
    private static bool TryTier(string name, out int tier, out string kind)
    {
        tier = -1;
        kind = null;
        for (var i = 0; i < Tiers.Length; i++)
        {
            foreach (var word in Tiers[i])
            {
                var at = name.IndexOf(word, System.StringComparison.Ordinal);
                if (at < 0)
                {
                    continue;
                }
                var end = at + word.Length;
                if (end < name.Length && !char.IsUpper(name[end]) && name[end] != '_'
                    && !char.IsDigit(name[end]))
                {
                    continue;
                }
                if (tier >= 0)
                {
                    return false;
                }
                tier = i;
                kind = name.Remove(at, word.Length);
            }
        }
        return tier >= 0;
    }
}
