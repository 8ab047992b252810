/*
 * Rebuilds the mixes after the item database wakes or copies another database, and again when the
 * local player spawns. Last priority makes these postfixes run after others on the same methods.
 * Any exception is logged rather than thrown, so the patched method still returns normally.
 */
using HarmonyLib;

namespace JALVATOR.MeadMixing.Patches;

[HarmonyPatch]
internal static class ObjectDbPatches
{
    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
    [HarmonyPostfix]
    [HarmonyPriority(Priority.Last)]
    private static void AwakePostfix(ObjectDB __instance) => SafeRebuild(__instance);

    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
    [HarmonyPostfix]
    [HarmonyPriority(Priority.Last)]
    private static void CopyOtherDbPostfix(ObjectDB __instance) => SafeRebuild(__instance);

    [HarmonyPatch(typeof(Player), nameof(Player.OnSpawned))]
    [HarmonyPostfix]
    private static void OnSpawnedPostfix(Player __instance)
    {
        if (__instance == Player.m_localPlayer)
        {
            SafeRebuild(ObjectDB.instance);
        }
    }

    private static void SafeRebuild(ObjectDB db)
    {
        try
        {
            MixRecipes.Rebuild(db);
        }
        catch (System.Exception err)
        {
            MeadMixingPlugin.Log.LogError($"Adding the mixes failed: {err}");
        }
    }
}
