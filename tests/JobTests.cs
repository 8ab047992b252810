/*
 * One test a job, each through the game's methods that the plugin's patches hook.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace JALVATOR.MeadMixing.Tests;

/// <summary>
/// Each test gets a fresh scene, fermenter, ketill and local player from World; Load and Unload
/// play BepInEx's start and the game's quit.
/// </summary>
public sealed class JobTests : World
{
    [Fact]
    public void LoadingAddsTheMixesToTheAwakeDatabaseAndWritesBothSettings()
    {
        // The database wakes before the plugin loads, so the mix has to reach a database that was
        // already awake; Mixes skips the game recipe and shows one mix as weaker>stronger.
        var db = Database("MeadHealthMinor", "MeadHealthMedium");
        Load();

        Assert.Equal("MeadHealthMinor>MeadHealthMedium", Mixes(db));
        // Bind writes each bool as Convert.ToString gives it, so the defaults read True.
        var settings = File.ReadAllText(ConfigPath);
        Assert.Contains("IncludeLingering = True", settings);
        Assert.Contains("RequireKnownMead = True", settings);
    }

    [Fact]
    public void AwakeCopyAndTheLocalPlayersSpawnEachGiveTheMixes()
    {
        Load();
        var spawned = Database("MeadHealthMinor", "MeadHealthMedium", "MeadHealthLingering");
        // Only the local player's spawn adds mixes: the other player's spawn leaves the database
        // bare, and the database was empty when it woke.
        new GameObject("Other").AddComponent<Player>().OnSpawned();
        Assert.Equal("", Mixes(spawned));
        Player.OnSpawned();
        Assert.Equal("MeadHealthMinor>MeadHealthMedium MeadHealthMedium>MeadHealthLingering", Mixes(spawned));

        var copied = Database();
        // The source database wakes empty inside the argument, so the mixes come from the copy
        // alone.
        copied.CopyOtherDB(Database("MeadStaminaMinor", "MeadStaminaMedium"));
        Assert.Equal("MeadStaminaMinor>MeadStaminaMedium", Mixes(copied));

        var woken = Database("MeadEitrMinor", "MeadEitrMedium");
        // This database also woke empty; waking it again after it is filled gives the mix.
        woken.Awake();
        Assert.Equal("MeadEitrMinor>MeadEitrMedium", Mixes(woken));
        var mix = woken.m_recipes[1];
        // The mix takes 3 of the weaker mead for 1 of the stronger, at the game recipe's ketill
        // and level 1.
        Assert.Equal((3, 1, Ketill, 1), (mix.m_resources[0].m_amount, mix.m_amount, mix.m_craftingStation, mix.m_minStationLevel));
    }

    [Fact]
    public void DiscoveryNeedsTheKetillLevelTheWeakerMeadAndTheStrongerOne()
    {
        var db = Database("MeadHealthMinor", "MeadHealthMedium");
        Load();
        var mix = db.m_recipes[1];

        Hold("MeadHealthMinor");
        // Holding only the weaker mead is not enough while RequireKnownMead holds its default;
        // Brew adds the stronger mead's base to the known recipes, and that makes the difference.
        Assert.False(Discover(mix));
        Brew("MeadHealthMedium");
        Assert.True(Discover(mix));
        // Each further check takes away one need: the ketill level falls below 1, then the weaker
        // mead is no longer held.
        Player.m_knownStations[Ketill.m_name] = 0;
        Assert.False(Discover(mix));
        Player.m_knownStations[Ketill.m_name] = 1;
        Player.m_knownMaterial.Clear();
        Assert.False(Discover(mix));
    }

    [Fact]
    public void SettingsTakeEffectFromTheFileAndAtOnce()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
        // Bind parses "false" from the file, so the lingering step is left out from the start.
        File.WriteAllText(ConfigPath, "[Mixing]\nIncludeLingering = false\n");
        var db = Database("MeadHealthMinor", "MeadHealthMedium", "MeadHealthLingering");
        Load();
        Assert.Equal("MeadHealthMinor>MeadHealthMedium", Mixes(db));

        // Changing the entry rebuilds the mixes at once, with no new load or spawn.
        ModConfig.IncludeLingering.Value = true;
        Assert.Equal("MeadHealthMinor>MeadHealthMedium MeadHealthMedium>MeadHealthLingering", Mixes(db));
        ModConfig.IncludeLingering.Value = false;
        Assert.Equal("MeadHealthMinor>MeadHealthMedium", Mixes(db));

        Hold("MeadHealthMinor");
        Assert.False(Discover(db.m_recipes[1]));
        ModConfig.RequireKnownMead.Value = false;
        Assert.True(Discover(db.m_recipes[1]));
    }

    [Fact]
    public void UnloadingTakesTheMixesOutOfTheirDatabaseAndGivesBackTheGamesAnswer()
    {
        var db = Database("MeadHealthMinor", "MeadHealthMedium");
        var game = db.m_recipes[0];
        var namesake = ScriptableObject.CreateInstance<Recipe>();
        namesake.name = "Recipe_JALVATOR_MeadMixing_MeadHealthMedium";
        db.m_recipes.Add(namesake);
        // The namesake, added before Load, is not a mix and has to stay through the unload.
        Load();
        var mix = db.m_recipes[2];
        Hold("MeadHealthMinor");
        Assert.False(Discover(mix));

        // A newer database takes ObjectDB.instance, so the removal has to find the mixes in the
        // database they were added to.
        new GameObject("ObjectDB").AddComponent<ObjectDB>();
        Unload();
        Assert.Equal([game, namesake], db.m_recipes);
        // Once unloaded, the game's own check holds alone: the mix's one resource,
        // MeadHealthMinor, is held.
        Assert.True(Discover(mix));
    }
}
