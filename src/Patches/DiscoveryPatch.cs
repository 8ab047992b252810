/*
 * Overrides the game's answer for the mixes only, and only on discovery checks, so other recipes
 * and ordinary requirement checks keep the game's own result. If the check throws, the error is
 * logged and the game's result stands.
 */
using HarmonyLib;

namespace JALVATOR.MeadMixing.Patches;

// A mix shows only when the player knows the station level and the weaker mead,
// and, if so configured, the stronger mead too.
[HarmonyPatch(typeof(Player), nameof(Player.HaveRequirements),
    [typeof(Recipe), typeof(bool), typeof(int), typeof(int)])]
internal static class DiscoveryPatch
{
    private static void Postfix(Player __instance, Recipe recipe, bool discover, ref bool __result)
    {
        if (!discover || !MixRecipes.IsOurs(recipe))
        {
            return;
        }
        try
        {
            // Index 0 is the only requirement Rebuild gives each mix, the three weaker meads.
            __result = recipe.m_craftingStation != null
                && __instance.KnowStationLevel(recipe.m_craftingStation.m_name, recipe.m_minStationLevel)
                && MeadKnowledge.Knows(__instance, recipe.m_resources[0].m_resItem)
                && (!ModConfig.RequireKnownMead.Value || MeadKnowledge.Knows(__instance, recipe.m_item));
        }
        catch (System.Exception err)
        {
            MeadMixingPlugin.Log.LogError($"Checking a mix failed: {err}");
        }
    }
}
