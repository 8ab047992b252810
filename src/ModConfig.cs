/*
 * Declares the two mixing settings. Changing IncludeLingering rebuilds the recipes at once against
 * the current database, while RequireKnownMead is read on each discovery check, so a change to it
 * applies without rebuilding.
 */
using BepInEx.Configuration;

namespace JALVATOR.MeadMixing;

internal static class ModConfig
{
    internal static ConfigEntry<bool> IncludeLingering;
    internal static ConfigEntry<bool> RequireKnownMead;

    internal static void Bind(ConfigFile config)
    {
        IncludeLingering = config.Bind("Mixing", "IncludeLingering", true,
            "Lingering meads are the last step of their kind: three major health meads make " +
            "a lingering one, three medium stamina meads a lingering stamina mead, three " +
            "minor eitr meads a lingering eitr mead.");
        RequireKnownMead = config.Bind("Mixing", "RequireKnownMead", true,
            "A mix shows only once you know the stronger mead's base recipe at the mead ketill " +
            "or have held that mead, so mixing never skips the biomes its ingredients come from.");
        // Rebuild returns early when no database is loaded yet, so a change made before then has
        // no effect until the next load.
        IncludeLingering.SettingChanged += (_, _) => MixRecipes.Rebuild(ObjectDB.instance);
    }
}
