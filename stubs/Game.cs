/*
 * Stand-in for the game's own classes that the plugin uses: the item database, the scene's prefabs,
 * the local player's knowledge and the items, recipes and stations it reads. Each holds the data
 * the host fills in and does the game's plain part with it; the methods the plugin patches are kept
 * from being inlined, so that their patches run.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<GameObject> m_items = new();
    public List<Recipe> m_recipes = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyOtherDB(ObjectDB other)
    {
        m_items = new List<GameObject>(other.m_items);
        m_recipes = new List<Recipe>(other.m_recipes);
    }
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;

    public List<GameObject> m_prefabs = new();

    private void Awake()
    {
        instance = this;
    }
}

public class Game : MonoBehaviour
{
    public static Game instance;

    private void Awake()
    {
        instance = this;
    }
}

public class Player : MonoBehaviour
{
    public static Player m_localPlayer;

    /// <summary>Shared names of the items the player has held.</summary>
    public HashSet<string> m_knownMaterial = new();
    /// <summary>Shared names of the items whose recipes the player knows.</summary>
    public HashSet<string> m_knownRecipes = new();
    /// <summary>Station names with the highest level the player knows of each.</summary>
    public Dictionary<string, int> m_knownStations = new();

    public bool KnowStationLevel(string name, int level) =>
        m_knownStations.TryGetValue(name, out var known) && known >= level;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HaveRequirements(Recipe recipe, bool discover, int qualityLevel, int amount = 1)
    {
        if (!KnowStationLevel(recipe.m_craftingStation.m_name, recipe.m_minStationLevel))
        {
            return false;
        }
        foreach (var resource in recipe.m_resources)
        {
            if (!m_knownMaterial.Contains(resource.m_resItem.m_itemData.m_shared.m_name))
            {
                return false;
            }
        }
        return true;
    }

    public void UpdateKnownRecipesList()
    {
        foreach (var recipe in ObjectDB.instance.m_recipes)
        {
            if (recipe.m_enabled && HaveRequirements(recipe, true, 0))
            {
                m_knownRecipes.Add(recipe.m_item.m_itemData.m_shared.m_name);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSpawned()
    {
    }
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new();

    public class ItemData
    {
        public SharedData m_shared = new();

        public enum ItemType
        {
            Material,
            Consumable
        }

        public class SharedData
        {
            public string m_name;
            public ItemType m_itemType;
            public StatusEffect m_consumeStatusEffect;
            public float m_food;
            public float m_foodStamina;
            public float m_foodEitr;
        }
    }
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount;
    public bool m_enabled;
    public float m_qualityResultAmountMultiplier;
    public CraftingStation m_craftingStation;
    public CraftingStation m_repairStation;
    public int m_minStationLevel;
    public Piece.Requirement[] m_resources;
}

public class Piece
{
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount;
        public int m_amountPerLevel;
        public bool m_recover;
    }
}

public class CraftingStation : MonoBehaviour
{
    public string m_name;
}

public class Fermenter : MonoBehaviour
{
    public List<ItemConversion> m_conversion = new();

    public class ItemConversion
    {
        public ItemDrop m_from;
        public ItemDrop m_to;
    }
}

public class StatusEffect : ScriptableObject
{
}
