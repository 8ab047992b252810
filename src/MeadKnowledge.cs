/*
 * Decides whether a player counts as knowing a mead: either the player has held it, or the
 * player's known recipes hold the shared name of the item a fermenter turns into it. The fermenter
 * map is built lazily from the scene's prefabs and kept until the scene instance changes, so later
 * lookups are dictionary hits.
 */
using UnityEngine;

namespace JALVATOR.MeadMixing;

internal static class MeadKnowledge
{
    /// <summary>
    /// The scene the map was read from; any change, including to or from null, clears the map and
    /// reads it again.
    /// </summary>
    private static ZNetScene _readFrom;
    private static readonly System.Collections.Generic.Dictionary<string, ItemDrop> BaseOf = new();

    internal static bool Knows(Player player, ItemDrop mead)
    {
        if (player == null || mead == null)
        {
            return false;
        }
        if (player.m_knownMaterial.Contains(mead.m_itemData.m_shared.m_name))
        {
            return true;
        }
        var baseMead = BaseFor(mead);
        return baseMead != null && player.m_knownRecipes.Contains(baseMead.m_itemData.m_shared.m_name);
    }

    private static ItemDrop BaseFor(ItemDrop mead)
    {
        if (_readFrom != ZNetScene.instance)
        {
            _readFrom = ZNetScene.instance;
            BaseOf.Clear();
            if (_readFrom != null)
            {
                foreach (var prefab in _readFrom.m_prefabs)
                {
                    var fermenter = prefab != null ? prefab.GetComponent<Fermenter>() : null;
                    if (fermenter == null || fermenter.m_conversion == null)
                    {
                        continue;
                    }
                    foreach (var conv in fermenter.m_conversion)
                    {
                        if (conv?.m_from != null && conv.m_to != null
                            && !BaseOf.ContainsKey(conv.m_to.name))
                        {
                            // When two conversions make the same output, the first one met keeps
                            // its input.
                            BaseOf.Add(conv.m_to.name, conv.m_from);
                        }
                    }
                }
            }
        }
        return BaseOf.TryGetValue(mead.name, out var from) ? from : null;
    }
}
