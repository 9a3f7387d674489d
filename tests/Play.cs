using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example as a player does, on a graph and PlayerPrefs file of the test's own, and keeps
// what it prints.
public class Play
{
    public const string Friends = "\"friends\": [{\"id\": \"1002\", \"name\": \"Ben Hill\"}, {\"id\": \"1003\", \"name\": \"Cleo Stone\"}], ";
    readonly StringWriter output = new StringWriter();
    readonly Example example;

    public Play(string graph = null, int seed = 1, float? offlineScore = null)
    {
        Console.SetOut(output);
        PlayerPrefs.path = Path.GetTempFileName();
        if (offlineScore != null)
            PlayerPrefs.SetFloat("OfflineScore", offlineScore.Value);
        string file = Path.Combine(AppContext.BaseDirectory, "graph.json");
        if (graph != null)
            File.WriteAllText(file = Path.GetTempFileName(), graph);
        FB.Load(file);
        example = new Example(seed);
    }

    // A graph with the player Ann (1001), two friends and the given scores and invitable friends.
    public static string Graph(string scores = "\"1002\": 250000, \"1003\": 40000", string more = "", string invitable = "") =>
        "{\"user\": {\"id\": \"1001\", \"name\": \"Ann Player\"}, " + Friends + more + "\"invitable_friends\": [" + invitable + "], \"scores\": {" + scores + "}}";

    // The machine screen, online with the given score or offline with the given OfflineScore.
    public static Play Machine(bool online, float balance = 100000, string more = "") =>
        online ? new Play(Graph("\"1001\": " + balance, more)).Then("login", "machine") : new Play(offlineScore: balance).Then("offline", "machine");

    public Play Then(params string[] commands)
    {
        Run(commands);
        return this;
    }

    public string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands)
            example.Command(command);
        return output.ToString().Substring(from);
    }

    public static GameObject Find(string name) => Engine.Objects.First(g => g.name == name);

    // The shown row whose Name text is name, and its child called child.
    public static GameObject Row(string name, string child) =>
        Engine.Objects.First(g => g.activeInHierarchy && g.transform.FindChild("Name")?.GetComponent<Text>().text == name).transform.FindChild(child).gameObject;

    public static string Text(string name) => Find(name).GetComponent<Text>().text;

    public static bool Shown(string name) => Find(name).activeInHierarchy;

    public static bool Enabled(string name) => Find(name).GetComponent<Button>().interactable;

    public static GameOperations Game => Find("Machine").GetComponent<GameOperations>();

    public static MachineInfo Info => Find("MachineInfo").GetComponent<MachineInfo>();

    // Stands the reels still on the given rows (top, middle, bottom) of five symbols each.
    public static void Reels(params string[] rows)
    {
        GameObject[][] wheels = { Game.Wheel1, Game.Wheel2, Game.Wheel3, Game.Wheel4, Game.Wheel5 };
        for (int row = 0; row < 3; row++)
        {
            string[] cells = (row < rows.Length ? rows[row] : "").Split(' ');
            for (int reel = 0; reel < 5; reel++)
                wheels[reel][row].GetComponent<Item>().type = reel < cells.Length ? cells[reel] : "-";
        }
    }
}
