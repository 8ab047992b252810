/*
 * The rules the jobs rest on: which items are meads and of what strength, when a rebuild replaces
 * the mixes, and where the game's own answer stands.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace JALVATOR.MeadMixing.Tests;

public sealed class RuleTests : World
{
    [Fact]
    public void StepsLinkThePresentStrengthsOfEachKindOfMead()
    {
        // Health lacks Medium, so its steps skip from Minor to Major. Poison has two meads of the
        // same strength, Small and Minor. MeadEitrMinorMedium, MeadEitrMinorMajor and MeadTasty
        // give no mix.
        var db = Database("MeadHealthMinor", "MeadHealthMajor", "MeadHealthLingering",
            "MeadSmallerMinor", "MeadSmallerMedium", "MeadEitrMinorMedium", "MeadEitrMinorMajor", "MeadTasty",
            "MeadPoisonMinor", "MeadPoisonSmall", "MeadPoisonMedium",
            "MeadFoodMinor", "MeadTrophyMinor", "MeadPlainMinor");
        // A medium mead that gives food, one that is a material and one with no status effect
        // don't count as meads, so their Minor meads are left with no partner.
        Mead(db, "MeadFoodMedium").m_food = 10;
        Mead(db, "MeadTrophyMedium").m_itemType = ItemDrop.ItemData.ItemType.Material;
        Mead(db, "MeadPlainMedium").m_consumeStatusEffect = null;
        Load();

        Assert.Equal("MeadHealthMinor>MeadHealthMajor MeadHealthMajor>MeadHealthLingering " +
            "MeadSmallerMinor>MeadSmallerMedium MeadPoisonMinor>MeadPoisonMedium", Mixes(db));
        Assert.Contains("[Warning: JALVATOR.MeadMixing] MeadPoisonSmall and MeadPoisonMinor are the same " +
            "strength of MeadPoison; MeadPoisonSmall is left out.", Log.ToString());
    }

    [Fact]
    public void RebuildKeepsUnchangedMixesAndReplacesChangedOnes()
    {
        var db = Database("MeadHealthMinor", "MeadHealthMedium");
        Load();
        var mix = db.m_recipes[1];
        // A spawn with unchanged data keeps the very same recipe object.
        Player.OnSpawned();
        Assert.Same(mix, db.m_recipes[1]);

        // Swapping the medium mead for a major one changes the step, so the spawn replaces the
        // mix.
        db.m_items.RemoveAt(1);
        Mead(db, "MeadHealthMajor");
        Player.OnSpawned();
        Assert.Equal("MeadHealthMinor>MeadHealthMajor", Mixes(db));
    }

    [Fact]
    public void WithoutAGameRecipeAtTheKetillThereAreNoMixesAndOneWarning()
    {
        var db = Database("MeadHealthMinor", "MeadHealthMedium");
        // With the game recipe off the ketill, neither the load nor the spawn finds a recipe
        // there, and only one warning is logged across both.
        db.m_recipes[0].m_craftingStation = null;
        Load();
        Player.OnSpawned();

        Assert.Equal("", Mixes(db));
        Assert.Single(Regex.Matches(Log.ToString(), "No recipe is made at piece_MeadCauldron"));
    }

    [Fact]
    public void OnlyADiscoveryOfAMixTakesThePluginsAnswer()
    {
        var db = Database("MeadHealthMinor", "MeadHealthMedium");
        Load();
        var mix = db.m_recipes[1];
        Hold("MeadHealthMinor");
        Hold("Honey");

        // Discovery is refused because the stronger mead's base isn't brewed. A check without
        // discovery, and a check of the game's own recipe, still give the game's answer.
        Assert.False(Discover(mix));
        Assert.True(Player.HaveRequirements(mix, false, 0));
        Assert.True(Discover(db.m_recipes[0]));
        // With no resources, checking the mix fails; the error is logged and the game's answer is
        // returned.
        mix.m_resources = [];
        Assert.True(Discover(mix));
        Assert.Contains("[Error: JALVATOR.MeadMixing] Checking a mix failed", Log.ToString());
    }
}
