/*
 * These tests cover inviting friends, asking friends for credits when the balance is too low, and
 * offering to share a mega win. Each test drives the game through Play commands and checks the
 * printed graph calls and the UI objects that Play finds by name. A fake graph is either the
 * default one or one built with Graph.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class FriendsTests
{
    /// <summary>
    /// The iFriendManager on the invite panel. The tests read its id list as the ids that are
    /// currently ticked.
    /// </summary>
    static iFriendManager Invites => Find("InvitePanel").GetComponent<iFriendManager>();

    /// <summary>
    /// Builds count invitable-friend JSON entries with ids i1 to iN and names "Friend N". For
    /// example, Invitable(2) gives i1 and i2.
    /// </summary>
    static string Invitable(int count) =>
        string.Join(", ", Enumerable.Range(1, count).Select(i => "{\"id\": \"i" + i + "\", \"name\": \"Friend " + i + "\", \"picture\": {\"data\": {\"url\": \"https://pictures.example/" + i + ".png\"}}}"));

    [Fact]
    public void InvitationsListTheFirstFiftyTickedAndPayForEachTicked()
    {
        // With the default graph, the tests expect three invitable friends, i2001 to i2003, all
        // ticked at first.
        Play play = new Play().Then("login", "invite");
        Assert.Equal(new[] { "i2001", "i2002", "i2003" }, Invites.id);
        Assert.Equal("https://pictures.example/eva.png", Row("Eva Lind", "Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
        string sent = play.Run("send", "wait 1");
        Assert.Contains("graph: request \"Join All-In Slots club and play with me!\" to i2001,i2002,i2003", sent);
        // Logging in posts 100000 for a new player (see LobbyTests), so 100750 is 250 for each of
        // the three sent invites.
        Assert.Contains("graph: POST me/scores?score=100750", sent);
        Assert.Equal("100,750", Text("Balance"));
        Assert.False(Shown("InvitePanel"));

        // With 55 invitable friends, only the first 50 are ticked, and Friend 51 is listed with
        // its toggle off.
        new Play(Graph(invitable: Invitable(55))).Run("login", "invite");
        Assert.Equal(Enumerable.Range(1, 50).Select(i => "i" + i), Invites.id);
        Assert.False(Row("Friend 51", "Toggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
    }

    [Fact]
    public void TicksKeepTheIdsAndTheSendButton()
    {
        // Unticking two rows leaves only i2003. Unticking the last row disables Send, so the click
        // is refused.
        Play play = new Play().Then("login", "invite", "untick Dan Park", "untick Eva Lind");
        Assert.Equal(new[] { "i2003" }, Invites.id);
        Assert.True(Enabled("Send"));
        play.Run("untick Finn Moor");
        Assert.False(Enabled("Send"));
        Assert.Contains("Send can't be clicked now", play.Run("send"));
        play.Run("tick Eva Lind");
        Assert.Equal(new[] { "i2002" }, Invites.id);
        Assert.True(Enabled("Send"));
        // Selectall ticks every row again. The order of the ids is not checked, so they are sorted
        // before comparing.
        play.Run("selectall");
        Assert.Equal(new[] { "i2001", "i2002", "i2003" }, Invites.id.OrderBy(i => i));
    }

    [Fact]
    public void SearchShowsOnlyTheRowsThatHoldTheText()
    {
        // The search is expected to ignore case, so "EVA" matches Eva Lind. A search with no text
        // shows all three rows again.
        Play play = new Play().Then("login", "invite", "search EVA");
        Assert.Equal(new[] { "Eva Lind" }, Find("List").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<iFriend>().Name));
        play.Run("search");
        Assert.Equal(3, Find("List").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
    }

    [Fact]
    public void TooLowABalanceAsksFriendsOnlineAndOffersAnAdOffline()
    {
        // A balance of 199 is below the default total bet of 200 (20 lines at 10). The spin is
        // refused and the request panel opens. Unticking Ben Hill leaves Cleo Stone (1003) as the
        // only recipient.
        Play play = Play.Machine(online: true, balance: 199).Then("spin", "untick Ben Hill");
        Assert.Equal(("199", true), (Text("Balance"), Shown("RequestPanel")));
        Assert.Contains("graph: request \"Can you give me credits to play All-In Slots?\" to 1003", play.Run("send"));
        Assert.False(Shown("RequestPanel"));

        // Offline there is no one to ask, so the ad panel opens instead. The video command reaches
        // the ad stub, which prints the placement id.
        play = Play.Machine(online: false, balance: 199).Then("spin");
        Assert.Equal(("199", true, false), (Text("Balance"), Shown("AdPanel"), Shown("RequestPanel")));
        Assert.Contains("ad: YOUR_APPNEXT_VIDEO_PLACEMENT_ID", play.Run("video"));
    }

    /// <summary>
    /// Pays on one line. The top row is empty, so all five Sevens sit on the middle row, and
    /// CheckMachine evaluates them without a spin.
    /// </summary>
    static void MegaWin()
    {
        Info.setPayLines(1);
        Reels("", "Seven Seven Seven Seven Seven");
        Game.CheckMachine();
    }

    [Fact]
    public void MegaWinOnlineOffersToShareThePost()
    {
        Play play = Play.Machine(online: true);
        MegaWin();
        // The share panel is not open yet at 2 seconds. By 2.2 seconds, the post command reaches
        // the graph and closes it.
        play.Run("wait 2");
        Assert.False(Shown("SharePanel"));
        Assert.Contains("graph: feed \"MEGA WIN!\" I just won a MEGA WIN in All-In Slots!", play.Run("wait 0.2", "post"));
        Assert.False(Shown("SharePanel"));

        // A feed error keeps the panel open, and the typed text "Big one" follows the MEGA WIN
        // title.
        play = Play.Machine(online: true, more: "\"feed\": \"error\", ");
        MegaWin();
        Assert.Contains("graph: feed \"MEGA WIN!\" Big one", play.Run("wait 2.2", "post Big one"));
        Assert.True(Shown("SharePanel"));

        // Offline, the share panel never opens.
        play = Play.Machine(online: false);
        MegaWin();
        play.Run("wait 3");
        Assert.False(Shown("SharePanel"));
    }
}
