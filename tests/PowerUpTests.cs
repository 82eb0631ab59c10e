/*
 * Starts a round with tutorials skipped and checks the power-ups, which appear as children of the
 * Props container, and the scoring they change. Most tests use Play.Place to put a still power-up
 * or formation at a chosen world point and tap its screen position, so hits do not depend on
 * flight paths. Effect lists are read right after a clap, and scores after a further 0.5 s.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Power-ups and the scoring rules they change.
/// </summary>
public class PowerUpTests
{
    /// <summary>
    /// Looked up again on each use through Play.Container.
    /// </summary>
    static Transform Props { get { return Play.Container("Props"); } }

    [Fact]
    public void APowerUpComesEveryFiveSecondsAndAClapAppliesIt()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        Assert.Equal(0, Props.childCount);
        // StartRound's 1 s plus 4.2 s passes the five-second mark once, so exactly one power-up is
        // expected, and it is not the bomb.
        play.Run("wait 4.2");
        Assert.Equal(1, Props.childCount);
        var prop = Props.GetChild(0);
        Assert.NotEqual("PropBomb", prop.name);
        // Turns the prefab name into its EPropType. Any name other than the two listed is taken as
        // DECELERATE.
        var type = (EPropType)System.Enum.Parse(typeof(EPropType), prop.name == "PropHandBlowUp" ? "HAND_BLOW_UP"
            : prop.name == "PropDoubleScore" ? "DOUBLE_SCORE" : "DECELERATE");
        play.Run("tap " + Play.Pixels(prop.position));
        // After the clap the collider is off, the effect is active, and a PropList entry named
        // after the type is shown.
        Assert.False(prop.GetComponent<BoxCollider2D>().enabled);
        Assert.True(GameContext.PropEffect(type));
        Assert.NotNull(play.Find("PropList/" + type));
    }

    [Fact]
    public void AnUntouchedPowerUpVanishesAfterFiveSeconds()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        while (Props.childCount == 0) play.Run("wait 0.02");
        var prop = Props.GetChild(0).gameObject;
        play.Run("wait 4.8");
        Assert.True(prop != null);
        play.Run("wait 0.4");
        Assert.True(prop == null);
    }

    [Fact]
    public void TheBombNeverComesFirst()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        // Forty draws right after the start include no bomb. After 4.2 s more, forty draws include
        // one.
        Assert.DoesNotContain(Enumerable.Range(0, 40).Select(i => PropGenerator.Instance.RandomProp().name), n => n == "PropBomb");
        play.Run("wait 4.2");
        Assert.Contains(Enumerable.Range(0, 40).Select(i => PropGenerator.Instance.RandomProp().name), n => n == "PropBomb");
    }

    [Fact]
    public void BigHandsClapWider()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        // Just beyond a normal clap's reach.
        var far = Play.Place("Mosquito", new Vector3(2.3f, 3f, 0));
        play.Run("tap " + Play.Pixels(new Vector3(0, 3f, 0)));
        // The mosquito at x 2.3 survives a normal clap at x 0, so it is out of reach.
        Assert.True(far != null);
        var prop = Play.Place("PropHandBlowUp", new Vector3(0, -3f, 0));
        play.Run("tap " + Play.Pixels(prop.transform.position));
        // At the stored level, 0: 30% bigger.
        Assert.Equal(1.3f, SceneManager.Instance.CurHand.transform.localScale.x, 3);
        play.Run("tap " + Play.Pixels(new Vector3(0, 3f, 0)));
        // The same clap, with the hand scaled to 1.3, now reaches it.
        Assert.True(far == null);
    }

    [Fact]
    public void DoubleScoreDoublesKillsAndBothBonuses()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        var trio = Play.Place("MosquitoTrio", new Vector3(0, 3f, 0));
        play.Run("tap " + Play.Pixels(trio.transform.position));
        // Show lists the clap's effects in order: three kills, the kill-all bonus, the one-clap
        // bonus and a rating word.
        Assert.Contains("effects: Score+1 Score+1 Score+1 Score+3 KillAllEffect Score+5 perfect", play.Show());
        play.Run("wait 0.5");
        // 3 kills, 3 for all of them, 5 for all in one clap.
        Assert.Equal(11, Play.Score);
        var prop = Play.Place("PropDoubleScore", new Vector3(0, -3f, 0));
        play.Run("tap " + Play.Pixels(prop.transform.position));
        trio = Play.Place("MosquitoTrio", new Vector3(0, 3f, 0));
        play.Run("tap " + Play.Pixels(trio.transform.position));
        Assert.Contains("effects: Score+2 Score+2 Score+2 Score+6 KillAllEffect Score+10 awesome", play.Show());
        play.Run("wait 0.5");
        // With double score each value doubles, 2+2+2+6+10 = 22, on top of the earlier 11.
        Assert.Equal(11 + 22, Play.Score);
    }

    [Fact]
    public void OnlyAFormationKilledWholeGetsTheBonusesAndOnlyInOneClapTheLast()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        // Two claps: the kill-all bonus but not the one-clap bonus.
        var trio = Play.Place("MosquitoTrio", new Vector3(0, 3f, 0));
        var third = trio.transform.GetChild(2);
        third.position = new Vector3(0, -3f, 0);
        // The third mosquito, 6 units lower, needs its own tap: 3 kills plus the kill-all 3 make
        // 6.
        play.Run("tap " + Play.Pixels(trio.transform.position), "tap " + Play.Pixels(third.position), "wait 0.5");
        Assert.Equal(3 + 3, Play.Score);
        // One mosquito gets away: no bonus at all.
        trio = Play.Place("MosquitoTrio", new Vector3(0, 3f, 0));
        Object.Destroy(trio.transform.GetChild(2).gameObject);
        play.Run("tap " + Play.Pixels(trio.transform.position), "wait 0.5");
        // With one member destroyed, the two left die but the formation is never killed whole, so
        // only their 2 points count.
        Assert.Equal(6 + 2, Play.Score);
    }

    [Fact]
    public void DecelerateSlowsTheMosquitoesUnderAFrostThatFadesInAndOut()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        var prop = Play.Place("PropDecelerate", new Vector3(0, -3f, 0));
        play.Run("tap " + Play.Pixels(prop.transform.position));
        // At the stored level the decelerate effect value is 0.3.
        Assert.Equal(0.3f, GameContext.GetPropEffect(EPropType.DECELERATE), 3);
        play.Run("wait 2");
        Assert.Contains("frost: 1.00", play.Show());
        play.Run("wait 4.5");
        // The frost is fully shown at 2 s and gone from Show's listing by 6.5 s.
        Assert.DoesNotContain("frost", play.Show());
    }

    [Fact]
    public void TheBombTakesEnergyAfterItsAnimation()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        var bomb = Play.Place("PropBomb", new Vector3(0, -3f, 0));
        float energy = Play.Energy;
        // The 0.5 s wait covers the bomb's animation. The energy range below also allows half a
        // point of drain over it.
        play.Run("tap " + Play.Pixels(bomb.transform.position), "wait 0.5");
        // The clap hit something (+5), the bomb at level 1 costs 26.
        Assert.InRange(Play.Energy, energy + 5 - 26 - 0.5f, energy + 5 - 26);
        Assert.True(bomb == null);
    }

    [Fact]
    public void AGoldMosquitoPaysGoldWithABurst()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        var gold = Play.Place("GoldMosquito", new Vector3(0, 3f, 0));
        play.Run("tap " + Play.Pixels(gold.transform.position));
        Assert.Contains("GoldBomb", play.Show());
        // A fresh folder starts at 0 gold, so this one gold mosquito pays 5.
        Assert.Equal(5, LocalDataManager.Instance.CurGold);
    }
}
