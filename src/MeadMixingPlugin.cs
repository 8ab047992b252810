/*
 * Plugin entry: Awake sets the shared log, binds the settings, applies every patch in the assembly
 * and builds the mixes for any database already loaded; OnDestroy removes the mixes and then the
 * patches.
 */
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;

namespace JALVATOR.MeadMixing;

[BepInPlugin(BuildInfo.Guid, BuildInfo.Name, BuildInfo.Version)]
public sealed class MeadMixingPlugin : BaseUnityPlugin
{
    internal static ManualLogSource Log;

    private Harmony _harmony;

    private void Awake()
    {
        Log = Logger;
        ModConfig.Bind(Config);
        _harmony = new Harmony(BuildInfo.Guid);
        _harmony.PatchAll(Assembly.GetExecutingAssembly());
        MixRecipes.Rebuild(ObjectDB.instance);
    }

    private void OnDestroy()
    {
        MixRecipes.RemoveAll();
        _harmony?.UnpatchSelf();
    }
}
