/*
 * Stand-in for the one HarmonyX member the plugin calls that Lib.Harmony lacks: UnpatchSelf takes
 * out every patch made under the instance's own id, through Lib.Harmony's UnpatchAll.
 */
namespace HarmonyLib;

public static class HarmonyXExtensions
{
    public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
}
