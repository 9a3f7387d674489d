/*
 * These tests cover the slot machine screen: settings from MachineInfo, the line and bet controls,
 * charging and paying a spin, how line wins and mega wins are found, and the scatter bonus risk
 * game. Many tests fix the reels with Reels and call CheckMachine directly, so a win is evaluated
 * without a random spin.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MachineTests
{
    [Fact]
    public void MachineScreenTakesMachineInfoAndBalance()
    {
        Play.Machine(online: false, balance: 5000).Run("paytable");
        // The defaults are 20 lines at a bet of 10, so the total bet is 200.
        Assert.Equal(("20", "10", "200", "5,000"), (Text("Lines"), Text("Bet"), Text("TotalBet"), Text("Balance")));
        for (int i = 0; i < Game.Texts.Length; i++)
            Assert.Equal((Info.colors[i], Info.MainFont), (Game.Texts[i].GetComponent<Text>().color, Game.Texts[i].GetComponent<Text>().font));
        Assert.Equal(Info.spin, Find("Spin").GetComponent<Image>().sprite);
        // The sixth paytable entry is Seven and uses ItemSprites[5], because the list counts from
        // zero.
        Assert.Equal(("Seven", Info.ItemSprites[5]), (Text("Name6"), Find("Icon6").GetComponent<Image>().sprite));
        Assert.True(Shown("PaytablePanel"));

        Play.Machine(online: true, balance: 12345);
        // Online, the balance comes from the player's graph score, both on screen and in
        // MachineInfo.
        Assert.Equal(("12,345", 12345f), (Text("Balance"), Info.balance));
    }

    [Fact]
    public void PaylinesStayInBoundsShowTwoSecondsThenAllHide()
    {
        Play play = Play.Machine(online: false);
        // Lines cannot go above 20. Pressing at the limit changes nothing and shows no payline.
        play.Run("lines+");
        Assert.Equal("20", Text("Lines"));
        Assert.False(Shown("Payline1"));
        play.Run("lines-");
        // At 19 lines, the total bet is 190, and only the paylines in play are shown.
        Assert.Equal(("19", "190"), (Text("Lines"), Text("TotalBet")));
        Assert.True(Shown("Payline19") && !Shown("Payline20"));
        // Paylines stay visible through 1.8 seconds and are all hidden by 2.0 seconds.
        play.Run("lines+", "wait 1.8");
        Assert.True(Game.PaylineGraphics.All(p => p.activeSelf));
        play.Run("wait 0.2");
        Assert.True(Game.PaylineGraphics.All(p => !p.activeSelf));
        // Twenty presses stop at 1 line, which makes the total bet 10.
        play.Run(Enumerable.Repeat("lines-", 20).ToArray());
        Assert.Equal(("1", "10"), (Text("Lines"), Text("TotalBet")));
    }

    [Fact]
    public void BetStepsThroughBetPerLineWithinBounds()
    {
        Play play = Play.Machine(online: false);
        // Bet- at the lowest bet of 10 does nothing, and bet+ then moves to 20, a total of 400.
        play.Run("bet-", "bet+");
        Assert.Equal(("20", "400"), (Text("Bet"), Text("TotalBet")));
        // Three more presses end at 100, a total of 2,000. From there, bet- steps back to 50.
        play.Run("bet+", "bet+", "bet+");
        Assert.Equal(("100", "2,000", 100), (Text("Bet"), Text("TotalBet"), Info.bet));
        play.Run("bet-");
        Assert.Equal("50", Text("Bet"));
    }

    [Fact]
    public void SpinChargesScoresAndPaysTheWin()
    {
        Play play = Play.Machine(online: false);
        // The 200 total bet is taken and saved as soon as the spin starts (100000 - 200 = 99800).
        // Spin stays disabled while the reels run.
        string shown = play.Run("spin", "wait 1");
        Assert.Contains("sound: spin", shown);
        Assert.Equal(99800, PlayerPrefs.GetFloat("OfflineScore", 0));
        Assert.False(Enabled("Spin"));
        play.Run("wait 2");
        // By 3 seconds, the win is paid, saved and shown, and it is kept on the way back to the
        // lobby.
        float paid = 99800 + Info.win;
        Assert.Equal((paid, paid.ToString("n0")), (PlayerPrefs.GetFloat("OfflineScore", 0), Text("Balance")));
        Assert.True(Enabled("Spin"));
        Assert.True(Game.items.All(i => i.GetComponent<Image>().sprite.name == i.GetComponent<Item>().type));
        play.Run("lobby");
        Assert.Equal(paid.ToString("n0"), Text("Balance"));

        Play.Machine(online: true).Run("spin", "wait 3");
        Assert.Equal(99800 + Info.win, Info.balance);
    }

    [Fact]
    public void WinsOnPaylinesInPlayCountWildsButNotWildsAlone()
    {
        Play.Machine(online: false);
        Info.setPayLines(2);
        // Two lines are in play. The test expects 150 for a four-of-a-kind on payline 2 (line
        // index 1), with Wilds counting as Cherry. The all-Wild bottom row pays nothing.
        Reels("Wild Wild Wild Cherry Lemon", "Lemon Cherry Cherry Cherry Plum", "Wild Wild Wild Wild Wild");
        Game.CheckMachine();
        Assert.Equal(150, Info.win);
        Assert.Equal(new[] { 1 }, Game.linesToAnimate);
        Assert.Equal(new[] { 4 }, Game.itemsToAnimate);
        Assert.True(Shown("Kind4") && Shown("Payline2"));

        Play play = Play.Machine(online: false);
        Info.setPayLines(1);
        Reels("", "Orange Orange Orange Plum Plum");
        Game.CheckMachine();
        // Three Oranges on the one middle line pay 100, which is not a mega win.
        Assert.Equal(100, Info.win);
        Assert.False(Shown("Mega"));
        play.Run("spin", "wait 3");
        // The next spin pays the staged 100 win, charges 10 for one line at bet 10, and adds the
        // spin's own win.
        Assert.Equal(100000 + 100 - 10 + Info.win, Info.balance);
        // A Wild standing in for the fifth Seven still counts as a mega win, and the particle
        // system is expected to hold 35 particles.
        Reels("", "Seven Seven Seven Seven Wild");
        Info.setWin(0);
        Game.CheckMachine();
        Assert.True(Shown("Mega"));
        Assert.Equal(35, Find("Particles").GetComponent<ParticleSystem>().particleCount);
    }

    [Fact]
    public void ScattersOpenTheBonusWithThatManyRetries()
    {
        Play play = Play.Machine(online: false);
        // Six scatters spread over the top and bottom rows open the risk game with 5 retries.
        Reels("Scatter Scatter", "", "Scatter Scatter Scatter Scatter");
        Game.CheckMachine();
        Assert.Equal("You have 5 more times to take the risk!", Text("Chance"));
        play.Run("wait 1.5");
        Assert.False(Enabled("Take"));
        // Take is still disabled at 1.5 seconds. One risk lowers the retries to 4.
        play.Run("wait 1.5", "risk", "wait 3");
        Assert.Equal("You have 4 more times to take the risk!", Text("Chance"));
        // Take adds the prize read from Amount to the balance and closes the risk game.
        float prize = float.Parse(Text("Amount"));
        play.Run("take", "wait 1");
        Assert.Equal(100000 + prize, Info.balance);
        Assert.Equal((100000 + prize).ToString("n0"), Text("Balance"));
        Assert.False(Shown("RiskGame"));

        // Two scatters do not open the risk game. Three scatters open it with 3 retries, and close
        // hides it.
        Reels("Scatter Scatter");
        Game.CheckMachine();
        Assert.False(Shown("RiskGame"));
        Reels("Scatter Scatter Scatter");
        Game.CheckMachine();
        play.Run("wait 3", "close");
        Assert.False(Shown("RiskGame"));
        Assert.Equal("You have 3 more times to take the risk!", Text("Chance"));
    }

    [Fact]
    public void RiskIsRefusedOnceNoRetryRemains()
    {
        Play play = Play.Machine(online: false);
        Reels("Scatter Scatter Scatter");
        Game.CheckMachine();
        // Three scatters give 3 retries, and three risks use all of them. A fourth risk is
        // refused, while Take remains enabled.
        play.Run("wait 3", "risk", "wait 3", "risk", "wait 3", "risk", "wait 3");
        Assert.Contains("Risk can't be clicked now", play.Run("risk"));
        Assert.True(Enabled("Take"));
    }
}
