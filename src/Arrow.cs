/*
 * Steps the machine's pay-line count and per-line bet up or down from UI buttons. Each press
 * writes the new value into the shared MachineInfo component, then refreshes the target label and
 * the total-bet label. Changing lines also stops the game's current animation and redraws the
 * lines. Start must run before any handler, since info stays null until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arrow : MonoBehaviour {

	private MachineInfo info;
	public GameObject target, totalBet;
	private PayData payData = new PayData ();

	void Start () 
	{
		info = GameObject.FindGameObjectWithTag ("MachineManager").GetComponent<MachineInfo> ();
	}

	public void increaseLines () 
	{
		// The line count stays within 1 to maxPayLines, so a press at either bound does nothing.
		if (info.PayLines < info.maxPayLines) {
			info.setPayLines(info.PayLines + 1);
			target.GetComponentInChildren<Text>().text = info.PayLines.ToString();
			// The total bet is lines times the per-line bet, so 5 lines at 200 shows "1,000" in
			// the "n0" grouped, no-decimal format.
			totalBet.GetComponentInChildren<Text>().text = (info.PayLines * info.bet).ToString("n0");
			// The animation is stopped before showLines so the new line set is drawn over a still
			// machine.
			GameObject.FindGameObjectWithTag("GameManager").GetComponentInChildren<GameOperations>().stopAnimation();
			GameObject.FindGameObjectWithTag("GameManager").GetComponentInChildren<GameOperations>().showLines();
		}
	}
	
	public void decreaseLines () 
	{
		if (info.PayLines > 1) {
			info.setPayLines(info.PayLines - 1);
			target.GetComponentInChildren<Text>().text = info.PayLines.ToString();
			totalBet.GetComponentInChildren<Text>().text = (info.PayLines * info.bet).ToString("n0");
			GameObject.FindGameObjectWithTag("GameManager").GetComponentInChildren<GameOperations>().stopAnimation();
			GameObject.FindGameObjectWithTag("GameManager").GetComponentInChildren<GameOperations>().showLines();
		}
	}

	public void increaseBet () 
	{
		if (info.betIndex < info.maxBetIndex) {
			info.setBetIndex(info.betIndex + 1);
			// The bet is read from the BetPerLine table at the index just stored, so maxBetIndex
			// must not pass that table's last index.
			info.setBet(payData.BetPerLine[info.betIndex]);
			target.GetComponentInChildren<Text>().text = info.bet.ToString("n0");
			totalBet.GetComponentInChildren<Text>().text = (info.PayLines * info.bet).ToString("n0");
		}
	}

	public void decreaseBet () 
	{
		if (info.betIndex > 0) {
			info.setBetIndex(info.betIndex - 1);
			info.setBet(payData.BetPerLine[info.betIndex]);
			target.GetComponentInChildren<Text>().text = info.bet.ToString("n0");
			totalBet.GetComponentInChildren<Text>().text = (info.PayLines * info.bet).ToString("n0");
		}
	}
}
