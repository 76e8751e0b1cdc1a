// One test for each thing the game offers, then the rules and branches those rest on, all through
// the scene that example/ builds. Each test has its own save folder; one class, so they run one at
// a time.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for every test, so the constructor and Dispose wrap each test with a
/// save folder of its own.
/// </summary>
public class GameTests : IDisposable
{
    public GameTests()
    {
        // persistentDataPath is static, and PlayerPrefs.json and the .dat saves resolve under it,
        // so each Scene.Build in a test sees only that test's saves.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
    }

    public void Dispose()
    {
        // The recursive delete removes the folder along with PlayerPrefs.json and any save files
        // the test wrote.
        Directory.Delete(Application.persistentDataPath, true);
    }

    /// <summary>
    /// The order is hp, mood, money, strength, eq, progress, day, week, chance, which is not Noah's
    /// field order; every expected array and before[i] index below follows it.
    /// </summary>
    static int[] Stats(Noah n) => new[] { n.hp, n.mood, n.money, n.strength, n.eq, n.progress, n.day, n.week, n.chance };

    // as a purchase would
    static void Activate(WriteToFile game, params Items[] items)
    {
        // Both steps are needed, because the tests check the list and each item's own isActive
        // flag separately.
        foreach (Items item in items){
            game.activeItems.Add(item);
            item.SetActive();
        }
    }

    static int Number(string log, string label)
    {
        // The label is a regex, so callers escape a literal plus; only the first match counts, so
        // a log with the label followed by 11 gives 11, and no match gives 0, read as no change.
        Match match = Regex.Match(log, label + "(\\d+)");
        return match.Success ? int.Parse(match.Groups[1].Value) : 0;
    }

    [Fact]
    public void FirstLaunchStartsANewGame()
    {
        WriteToFile game = Scene.Build();
        // A fresh folder holds no save, so Start begins a new game: hp 50, mood 80, money 3000 and
        // every other stat 0.
        Assert.Equal(new[] { 50, 80, 3000, 0, 0, 0, 0, 0, 0 }, Stats(game.noah));
        Assert.Equal(10, game.daySkipCounter);
        Assert.StartsWith("\n时间被扭转", game.logTxt.text);
        Assert.Contains("刚到岛上", game.logTxt.text);
        Assert.True(game.backStory.activeSelf);
        // The new stats are in PlayerPrefs right after Start, but isViewed stays unset until the
        // intro's button calls MarkViewed.
        Assert.Equal((50, 3000, 10), (PlayerPrefs.GetInt("myHP"), PlayerPrefs.GetInt("myMoney"), PlayerPrefs.GetInt("skipChance")));
        Assert.False(PlayerPrefs.HasKey("isViewed"));
    }

    [Fact]
    public void ViewedGameIsContinuedAtTheNextLaunch()
    {
        WriteToFile first = Scene.Build();
        // Marking the intro viewed is what makes the next launch load this save instead of
        // starting anew.
        first.MarkViewed();
        first.PassADay();
        Activate(first, first.knife);
        first.SaveData(); // closing

        WriteToFile next = Scene.Build();
        Assert.False(next.backStory.activeSelf);
        Assert.Equal(Stats(first.noah), Stats(next.noah));
        Assert.Equal(first.logTxt.text, next.logTxt.text);
        // There are ten skips at the start and PassADay spent one, so the restored counter is 9.
        Assert.Equal(9, next.daySkipCounter);
        // Items does not override Equals, so this compares references: the saved name must map
        // back to the new scene's own knife object.
        Assert.Equal(new Items[] { next.knife }, next.activeItems);
        Assert.True(next.knife.isActive);
    }

    [Fact]
    public void DamagedItemSaveIsPassedOver()
    {
        // Marking the game viewed first makes the next launch take the load path, which must get
        // past the unreadable item list.
        Scene.Build().MarkViewed();
        File.WriteAllText(Application.persistentDataPath + "/activeItemsName.dat", "{damaged");
        WriteToFile game = Scene.Build();
        Assert.Equal(50, game.noah.hp);
        Assert.Empty(game.activeItems);
    }

    [Fact]
    public void PassingADaySpendsASkipTrimsTheLogAndSaves()
    {
        WriteToFile game = Scene.Build();
        game.noah.eq = 100; // no fights
        game.logTxt.text = "old" + new string('a', 255);
        game.PassADay();
        // The log began at 258 characters; afterwards it starts with the last 255 of them, so the
        // first three were cut before the day's line was added.
        Assert.StartsWith(new string('a', 255) + "\n", game.logTxt.text);
        Assert.Equal(9, game.daySkipCounter);
        // With eq 100 the day gives hp 50+2, mood 80-2, day 1 and chance 1, and leaves money
        // untouched.
        Assert.Equal(new[] { 52, 78, 3000, 0, 100, 0, 1, 0, 1 }, Stats(game.noah));
        // The day is saved at once: PlayerPrefs already holds the new hp and the 9 skips left.
        Assert.Equal((52, 9), (PlayerPrefs.GetInt("myHP"), PlayerPrefs.GetInt("skipChance")));
    }

    [Fact]
    public void TheWeekWrapsAndDaySevenRaisesEq()
    {
        WriteToFile game = Scene.Build();
        game.noah.eq = 100;
        // Going from day 6 to day 7 also adds one eq, taking it from 100 to 101.
        game.noah.day = 6;
        // Starting at 51 puts mood just under 50 after the day's loss of 2.
        game.noah.mood = 51;
        game.PassADay();
        Assert.Equal((7, 101, 49, 50), (game.noah.day, game.noah.eq, game.noah.mood, game.noah.hp)); // below 50 mood, no hp
        // Past day 7 the count wraps to day 1 and the week rises to 1.
        game.PassADay();
        Assert.Equal((1, 1, 1), (game.noah.day, game.noah.week, game.noah.chance));
    }

    [Fact]
    public void WithNoSkipsLeftTheAdShowsAndNoDayPasses()
    {
        WriteToFile game = Scene.Build();
        // With no skips left, PassADay only shows the ad, and the day count stays at 0.
        game.daySkipCounter = 0;
        game.PassADay();
        Assert.True(game.skipDayAd.activeSelf);
        Assert.Equal(0, game.noah.day);
    }

    [Fact]
    public void AFightHurtsByStrengthAndTrains()
    {
        WriteToFile game = Scene.Build();
        // At strength 40 the test expects hp to drop by 9 to 14, mood by 1 to 19, and strength to
        // gain 1 to 7.
        game.noah.strength = 40;
        game.PrisonFight();
        Assert.InRange(50 - game.noah.hp, 9, 14);
        Assert.InRange(80 - game.noah.mood, 1, 19);
        Assert.InRange(game.noah.strength, 41, 47);
    }

    [Fact]
    public void FullStrengthKeepsAFightAwayAbove100Too()
    {
        WriteToFile game = Scene.Build();
        // Strength past 100 must still count as full: hp, mood and strength all stay as they were.
        game.noah.strength = 105;
        game.PrisonFight();
        Assert.Equal((50, 80, 105), (game.noah.hp, game.noah.mood, game.noah.strength));
    }

    [Fact]
    public void AnInspectionTakesByEq()
    {
        WriteToFile game = Scene.Build();
        game.noah.progress = 60;
        Activate(game, game.hammer);
        // At eq 100 the hammer passes; at eq 50 it loses both its flag and its list entry, but
        // progress stays.
        game.noah.eq = 100;
        game.RoomInspec();
        Assert.True(game.hammer.isActive);

        game.noah.eq = 50;
        game.RoomInspec();
        Assert.False(game.hammer.isActive);
        Assert.Empty(game.activeItems);
        Assert.Equal(60, game.noah.progress);

        // At eq 0 each round expects the hammer taken and progress reset to 0, while mood either
        // falls 50 to 30 or stays at 80; the loop runs until both have happened, up to 100 tries.
        game.noah.eq = 0;
        bool beaten = false, spared = false;
        for (int i = 0; i < 100 && !(beaten && spared); i++){
            // The hammer is taken every round, so it is activated again and the stats are reset
            // before each inspection.
            Activate(game, game.hammer);
            (game.noah.progress, game.noah.mood) = (60, 80);
            game.RoomInspec();
            Assert.False(game.hammer.isActive);
            Assert.Equal(0, game.noah.progress);
            beaten |= game.noah.mood == 30;
            spared |= game.noah.mood == 80;
        }
        Assert.True(beaten && spared);
    }

    [Fact]
    public void TheBibleHidesTheHammerButNotTheKnife()
    {
        WriteToFile game = Scene.Build();
        game.noah.progress = 60;
        // Only the hammer and the knife are tagged prohibited in Scene.Build; at eq 0 with the
        // bible active, nothing is taken and no stat drops.
        Activate(game, game.mug, game.bible, game.hammer);
        game.RoomInspec();
        Assert.Equal((60, 80), (game.noah.progress, game.noah.mood));
        Assert.True(game.hammer.isActive);

        Activate(game, game.knife);
        // At eq 50 the knife is taken while the hammer stays, so the bible covers only the hammer.
        game.noah.eq = 50;
        game.RoomInspec();
        Assert.False(game.knife.isActive);
        Assert.True(game.hammer.isActive);
    }

    [Fact]
    public void EachActiveItemWorksOnceADay()
    {
        WriteToFile game = Scene.Build();
        Activate(game, game.eqBk, game.strBk, game.bible, game.hammer, game.photograph,
            game.ibuprofen, game.rocks, game.graver, game.knife, game.mug);
        game.ItemEffects();
        // Traced from the ten effects: hp 50+2+1, mood 80+1+1+2, strength 1+1, eq 1+1 and progress
        // 1.
        Assert.Equal(new[] { 53, 84, 3000, 2, 2, 1, 0, 0, 0 }, Stats(game.noah));
    }

    [Fact]
    public void TheGameEndsInDeathOrEscape()
    {
        WriteToFile game = Scene.Build();
        // The starting stats end nothing; then hp 0, mood 0 and progress 100 each show the end
        // cover with a log line of their own.
        game.CheckStatus();
        Assert.False(game.endCover.activeSelf);

        game.noah.hp = 0;
        game.CheckStatus();
        Assert.True(game.endCover.activeSelf);
        Assert.Contains("生命之火悄然熄灭", game.logTxt.text);

        (game.noah.hp, game.noah.mood) = (50, 0);
        // The cover is hidden again before each check, so each assert sees that check's own
        // result.
        game.endCover.SetActive(false);
        game.CheckStatus();
        Assert.True(game.endCover.activeSelf);
        Assert.Contains("选择以死来获得解脱", game.logTxt.text);

        (game.noah.mood, game.noah.progress, game.noah.week, game.noah.day) = (80, 100, 3, 2);
        game.endCover.SetActive(false);
        game.CheckStatus();
        Assert.True(game.endCover.activeSelf);
        // The escape line reports week 3, day 2 and the starting 3000 money as what is left.
        Assert.Contains("这花了你整整3周零2天。而此时你还剩下3000分理智。", game.logTxt.text);
    }

    [Fact]
    public void RestartBringsBackTheStartWithNoItem()
    {
        // The intro is viewed first, so the second launch loads and Restart is tried on a
        // continued game.
        Scene.Build().MarkViewed();
        WriteToFile game = Scene.Build(); // launched again after the intro was read
        Activate(game, game.knife);
        game.noah.progress = 70;
        game.daySkipCounter = 3;
        game.Restart();
        Assert.Equal(new[] { 50, 80, 3000, 0, 0, 0, 0, 0, 0 }, Stats(game.noah));
        Assert.Equal(10, game.daySkipCounter);
        Assert.False(game.knife.isActive);
        Assert.Empty(game.activeItems);
        Assert.StartsWith("\n时间被扭转", game.logTxt.text);
        // Restart also saves: PlayerPrefs reads progress 0, not the 70 set before.
        Assert.Equal(0, PlayerPrefs.GetInt("myProgress"));
    }

    [Fact]
    public void TheForestGivesWhatTheLogSays()
    {
        WriteToFile game = Scene.Build();
        bool beast = false, beastWithKnife = false;
        for (int i = 0; i < 2000 && !(beast && beastWithKnife); i++){
            // The knife's flag alternates each visit, so a beast can turn up both with and without
            // it.
            if (i % 2 == 0) game.knife.SetActive(); else game.knife.Confiscate();
            int[] before = Stats(game.noah);
            // Clearing the log lets Number read only this visit's gains and losses.
            game.logTxt.text = "";
            game.Forest();
            string log = game.logTxt.text;
            int hurt = Number(log, "生命-");
            // Each stat must move by exactly what the log reports: hp by heal minus hurt, mood by
            // 10 when stated, and eq and progress by their gains.
            Assert.Equal(before[0] - hurt + Number(log, "生命值\\+"), game.noah.hp);
            Assert.Equal(before[1] + (log.Contains("心情+10") ? 10 : 0), game.noah.mood);
            Assert.Equal(before[4] + Number(log, "庇护所进度\\+"), game.noah.eq);
            Assert.Equal(before[5] + Number(log, "造船进度\\+"), game.noah.progress);
            // Every forest visit spends one chance, so chance runs negative over the loop.
            Assert.Equal(before[8] - 1, game.noah.chance);
            if (hurt > 0 && game.knife.isActive){
                Assert.InRange(hurt, 3, 4); // a third of 9..13
                beastWithKnife = true;
            }
            else if (hurt > 0){
                Assert.InRange(hurt, 9, 13);
                beast = true;
            }
        }
        Assert.True(beast && beastWithKnife);
    }

    [Fact]
    public void TheCaveSpendsAChanceAndHurtsALittle()
    {
        WriteToFile game = Scene.Build();
        game.Cave();
        Assert.Equal(-1, game.noah.chance);
        // Either progress reaches 100 with hp set to 20, or hp falls by at most 4 and mood by at
        // most 7.
        if (game.noah.progress == 100){
            Assert.Equal(20, game.noah.hp); // the raft
        }
        else{
            Assert.InRange(game.noah.hp, 46, 50);
            Assert.InRange(game.noah.mood, 73, 80);
        }
    }

    [Fact]
    public void TheCoastSometimesShowsAShip()
    {
        WriteToFile game = Scene.Build();
        bool rescued = false, missed = false;
        for (int i = 0; i < 10000 && !(rescued && missed); i++){
            (int progress, int mood) = (game.noah.progress, game.noah.mood);
            game.logTxt.text = "";
            game.Coast();
            (int, int) change = (game.noah.progress - progress, mood - game.noah.mood);
            // Each visit leaves progress and mood alone, adds 100 progress, or takes 30 mood.
            Assert.Contains(change, new[] { (0, 0), (100, 0), (0, 30) });
            rescued |= change == (100, 0);
            // A miss counts only when the log ends with the 30 mood loss.
            missed |= change == (0, 30) && game.logTxt.text.EndsWith("心情-30。");
        }
        Assert.True(rescued && missed);
        // Coast visits leave chance alone, so it still reads 0 after all of them.
        Assert.Equal(0, game.noah.chance);
    }

    [Fact]
    public void AChanceCanBeAdded()
    {
        WriteToFile game = Scene.Build();
        game.AddChance();
        Assert.Equal(1, game.noah.chance);
    }

    [Fact]
    public void TheScreenShowsTheStatsAndTheSkipsLeft()
    {
        WriteToFile game = Scene.Build();
        Noah n = game.noah;
        (n.hp, n.mood, n.money, n.strength, n.eq, n.progress, n.day, n.week, n.chance) = (1, 2, 3, 4, 5, 6, 7, 8, 9);
        game.daySkipCounter = 7;
        StringWriter screen = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(screen);
        // The console is captured to read the GUI labels and restored in finally, even if Frame
        // throws.
        try {
            Scene.Frame(game);
        }
        finally {
            Console.SetOut(console);
        }
        Assert.Equal(Enumerable.Range(1, 9).Select(i => i.ToString()), new[] { game.hpTxt.text, game.moodTxt.text,
            game.moneyTxt.text, game.strengthTxt.text, game.eqTxt.text, game.progressTxt.text, game.dayTxt.text,
            game.weekTxt.text, game.chanceTxt.text });
        Assert.Contains("[label at 350,10] 7", screen.ToString());
    }

    [Fact]
    public void SkipsComeBackForEachWholeHourAway()
    {
        Scene.Build().MarkViewed();
        PlayerPrefs.SetInt("skipChance", 2);
        // saveTime is stored as a tick count in text; 3.5 hours ago holds 3 whole hours, so the
        // counter becomes 2 + 3 = 5.
        PlayerPrefs.SetString("saveTime", DateTime.Now.AddHours(-3.5).Ticks.ToString());
        Assert.Equal(5, Scene.Build().daySkipCounter);
    }
}
