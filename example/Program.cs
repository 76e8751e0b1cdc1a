// The engine's part, which Unity does where it runs: it builds the scene, calls Start once, then
// Update and OnGUI each frame, and the scene's buttons call WriteToFile's public methods.
// Usage: dotnet run --project example -- <save folder>, then one command a line.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

if (args.Length > 0){
    Application.persistentDataPath = args[0];
}
WriteToFile game = Scene.Build();
Dictionary<string, Action> buttons = new Dictionary<string, Action>
{
    ["viewed"] = () => { game.MarkViewed(); game.backStory.SetActive(false); }, // the intro's button
    ["day"] = game.PassADay,
    ["forest"] = game.Forest,
    ["cave"] = game.Cave,
    ["coast"] = game.Coast,
    ["chance"] = game.AddChance,
    ["restart"] = game.Restart,
};
Scene.Frame(game);
string command;
while ((command = Console.ReadLine()?.Trim()) != null && command != "quit"){
    if (buttons.TryGetValue(command, out Action button)){
        button();
    }
    else{
        Console.WriteLine("commands: " + string.Join(", ", buttons.Keys) + ", quit");
    }
    Scene.Frame(game);
}
game.SaveData(); // closing the game saves it

public static class Scene
{
    // The scene, as the editor fills WriteToFile's public fields; then Start, as the engine calls it.
    public static WriteToFile Build()
    {
        WriteToFile game = new WriteToFile
        {
            backStory = new GameObject(), endCover = new GameObject(), skipDayAd = new GameObject(),
            activeItems = new List<Items>(), allItems = new List<Items>(), activeItemsName = new List<string>(),
            noah = new Noah(),
            eqBk = new EQBook(), strBk = new StrengthBook(), bible = new BibleBook(),
            hammer = new Hammer { tag = "prohibited" }, photograph = new Photograph(),
            ibuprofen = new Ibuprofen(), rocks = new Rocks(), graver = new Graver(),
            knife = new Knife { tag = "prohibited" }, mug = new Mug(),
            hpTxt = new Text(), moodTxt = new Text(), strengthTxt = new Text(), eqTxt = new Text(),
            progressTxt = new Text(), moneyTxt = new Text(), dayTxt = new Text(), weekTxt = new Text(),
            chanceTxt = new Text(), logTxt = new Text(),
        };
        game.endCover.SetActive(false);
        game.skipDayAd.SetActive(false);
        Call(game, "Start");
        return game;
    }

    // one frame: Update and OnGUI, then the screen
    public static void Frame(WriteToFile game)
    {
        Call(game, "Update");
        Call(game, "OnGUI");
        Console.WriteLine($"hp {game.hpTxt.text} | mood {game.moodTxt.text} | strength {game.strengthTxt.text} | eq {game.eqTxt.text} | progress {game.progressTxt.text} | money {game.moneyTxt.text} | day {game.dayTxt.text} | week {game.weekTxt.text} | chance {game.chanceTxt.text}");
        Console.WriteLine($"intro {Shows(game.backStory)} | end cover {Shows(game.endCover)} | skip-day ad {Shows(game.skipDayAd)}");
        Console.WriteLine(game.logTxt.text);
    }

    static string Shows(GameObject panel) => panel.activeSelf ? "shows" : "hidden";

    static void Call(WriteToFile game, string name)
    {
        typeof(WriteToFile).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
    }
}
