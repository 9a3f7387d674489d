/*
 * These tests cover the login and lobby screens: loading, switching to offline, balances posted to
 * or kept from the graph, the lobby ad rate, sharing for coins, and sending gifts from leaderboard
 * rows. Each Play starts from a fresh PlayerPrefs file, and each graph is passed in as JSON.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class LobbyTests
{
    [Fact]
    public void LoginLoadsTheLobbyUnlessThereIsNoUser()
    {
        Assert.Contains("Lobby screen", new Play().Run("login"));
        // A graph whose user is null makes login report a cancel and stay on the Login level.
        Play nobody = new Play("{\"user\": null, \"friends\": [], \"invitable_friends\": [], \"scores\": {}}");
        Assert.Contains("User cancelled login", nobody.Run("login"));
        Assert.Equal("Login", Application.loadedLevelName);
    }

    [Fact]
    public void OfflineGameStateTakesThePlaceOfTheOnlineOne()
    {
        new Play().Run("offline");
        Assert.Equal("Lobby", Application.loadedLevelName);
        // Single fails unless exactly one GSM-tagged object exists. This proves that the offline
        // manager replaced the online one instead of being added next to it.
        Assert.False(GameObject.FindGameObjectsWithTag("GSM").Single().GetComponent<GameStateManager>().online);
    }

    [Fact]
    public void OnlineLobbyShowsScoresAndTheLeaderboard()
    {
        string shown = new Play().Run("login");
        // Ann has no score in the default graph, so login posts the starting 100000.
        Assert.Contains("graph: POST me/scores?score=100000", shown);
        Assert.Equal(("100,000", "Welcome\nAnn Player"), (Text("Balance"), Text("PlayerName")));
        Assert.Equal("https://graph.facebook.com/1001/picture?width=100&height=100", Find("ProfilePicture").GetComponent<Image>().sprite.name);
        // Ben Hill holds the top score, 250,000, so his row sits under the object named Winner.
        Assert.Equal(("Winner", "250,000", "1002"), (Row("Ben Hill", "Name").transform.parent.gameObject.name, Row("Ben Hill", "Score").GetComponent<Text>().text, Row("Ben Hill", "ID").GetComponent<Text>().text));
        // Skip(1) drops the first child of the leaderboard, and rows without a Name child are
        // filtered out. The remaining names are expected in this order.
        Assert.Equal(new[] { "Cleo Stone", "Ann Player" }, Find("LeaderBoard").transform.Cast<Transform>().Skip(1).Select(t => t.FindChild("Name")?.GetComponent<Text>().text).Where(n => n != null));
        Assert.Equal("40,000", Row("Cleo Stone", "Score").GetComponent<Text>().text);

        // A player who already has a score is not posted again, and with 300,000 Ann replaces Ben
        // as Winner.
        Assert.DoesNotContain("POST", new Play(Graph("\"1001\": 300000, \"1002\": 250000")).Run("login"));
        Assert.Equal(("300,000", "Winner"), (Text("Balance"), Row("Ann Player", "Name").transform.parent.gameObject.name));
    }

    [Fact]
    public void OfflineLobbyShowsTheKeptBalance()
    {
        // The offline balance comes from the OfflineScore kept in PlayerPrefs. Without one, it
        // starts at 100,000.
        new Play(offlineScore: 5000).Run("offline");
        Assert.Equal("5,000", Text("Balance"));
        Assert.True(!Shown("LeaderBoard") && !Shown("Share") && Shown("OfflineMode"));
        new Play().Run("offline");
        Assert.Equal("100,000", Text("Balance"));
    }

    [Fact]
    public void TheLobbyAdShowsAtMostOnceTwoTimesInTen()
    {
        // Runs 30 seeds and counts the "ad: " lines in each run (the pieces after Split, minus
        // one).
        int[] ads = Enumerable.Range(1, 30).Select(seed => new Play(seed: seed).Run("login", "wait 2").Split("ad: ").Length - 1).ToArray();
        Assert.All(ads, n => Assert.InRange(n, 0, 1));
        // Two in ten over 30 runs would be 6 ads. The range 2 to 12 allows for randomness.
        Assert.InRange(ads.Sum(), 2, 12);
    }

    [Fact]
    public void ShareCountsUpTenThousandUnlessThePostFails()
    {
        string shown = new Play().Run("login", "share", "wait 1");
        // Sharing adds 10000 to the 100000 balance, posts 110000 and plays the coin sound.
        Assert.Contains("graph: POST 1001/scores?score=110000", shown);
        Assert.Contains("sound: coins", shown);
        Assert.Equal("110,000", Text("Balance"));
        // Checks that a large score is written in full: 1234560000 plus 10000 gives
        // score=1234570000.
        Assert.Contains("score=1234570000", new Play(Graph("\"1001\": 1234560000")).Run("login", "share"));

        foreach (string answer in new[] { "error", "cancelled" })
        {
            // A feed that answers error or cancelled gives no coins and no sound.
            shown = new Play(Graph(more: "\"feed\": \"" + answer + "\", ")).Run("login", "share", "wait 1");
            Assert.DoesNotContain("sound", shown);
            Assert.Equal("100,000", Text("Balance"));
        }
    }

    [Fact]
    public void GiftsGoToTheRowsFriendAndTheButtonRisesOnHover()
    {
        Play play = new Play().Then("login", "hover Cleo Stone", "wait 0.4");
        GameObject button = Row("Cleo Stone", "GiftButton");
        // After 0.4 seconds of hover, the gift button has risen to y 0.52, within three decimals.
        Assert.Equal(0.52f, button.transform.localPosition.y, 3);
        play.Run("leave Cleo Stone");
        Assert.Equal(0, button.transform.localPosition.y);
        Assert.Contains("graph: request \"Take this gift for All-In Slots club!\" to 1003", play.Run("gift Cleo Stone"));
        // A sent gift relabels the button "Sent!" and disables it.
        Assert.Equal(("Sent!", false), (Row("Cleo Stone", "GiftButton").GetComponentInChildren<Text>().text, button.GetComponent<Button>().interactable));

        // Ann's own row sends no gift, and hovering over it leaves its button at rest.
        Assert.DoesNotContain("graph", play.Run("gift Ann Player", "hover Ann Player", "wait 0.4"));
        Assert.Equal(0, Row("Ann Player", "GiftButton").transform.localPosition.y);

        // A failed app request leaves the button as it was, labelled "Send gift" and clickable.
        new Play(Graph(more: "\"apprequest\": \"error\", ")).Run("login", "gift Cleo Stone");
        Assert.Equal(("Send gift", true), (Row("Cleo Stone", "GiftButton").GetComponentInChildren<Text>().text, Row("Cleo Stone", "GiftButton").GetComponent<Button>().interactable));
    }
}
