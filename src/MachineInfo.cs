using UnityEngine;

/// <summary>
/// The machine's state and art: lines, bet, balance and win, and the sprites, font and colours that
/// GameOperations puts on the screen.
/// </summary>
public class MachineInfo : MonoBehaviour {

	public Sprite spin, kind4, kind5, mega, Theme, lobby, paytable, arrow, Wild, Scatter;
	public Sprite[] ItemSprites;
	public string[] ItemTypes = { "Cherry", "Lemon", "Orange", "Plum", "Bell", "Seven" };
	public Font MainFont;
	public Color[] colors;
	public int PayLines, maxPayLines, bet, betIndex, maxBetIndex, win, machine;
	public float balance;
	private bool online;
	private PayData payData = new PayData ();

	void Awake () {
		maxPayLines = payData.line.GetLength (0);
		maxBetIndex = payData.BetPerLine.Length - 1;
		PayLines = maxPayLines;
		bet = payData.BetPerLine [betIndex];
		online = GameObject.FindGameObjectWithTag ("GSM").GetComponentInChildren<GameStateManager> ().online;
	}

	public void setPayLines (int lines) {
		PayLines = lines;
	}

	public void setBet (int b) {
		bet = b;
	}

	public void setBetIndex (int i) {
		betIndex = i;
	}

	public void setWin (int w) {
		win = w;
	}

	/// <summary>
	/// Counts the reel cells that have stopped.
	/// </summary>
	public void setMachine (int stopped) {
		machine = stopped;
	}

	/// <summary>
	/// Keeps the balance: offline in "OfflineScore", online as the player's score.
	/// </summary>
	public void setBalance (float b) {
		balance = b;
		if (online)
			FB.API ("me/scores?score=" + b.ToString ("F0"), HttpMethod.POST, null);
		else
			PlayerPrefs.SetFloat ("OfflineScore", b);
	}
}
