using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Risk game.
/// </summary>
public class RiskGame : MonoBehaviour {


	/// <summary>
	/// The amount of money on the "balance" 
	/// </summary>
	public GameObject amount;

	/// <summary>
	/// Screen text 
	/// </summary>
	public GameObject score;

	/// <summary>
	/// The number of times left change text.
	/// </summary>
	public GameObject chance;

    /// <summary>
    /// Button
    /// </summary>
    public GameObject take;

    /// <summary>
    /// Button
    /// </summary>
    public GameObject risk;

    /// <summary>
    /// Player balance
    /// </summary>
    private MachineInfo info;

    /// <summary>
    /// The money in this game.
    /// </summary>
    private float win;

    /// <summary>
    /// Current amount
    /// </summary>
    private float cur;

    /// <summary>
    /// Spins made in this round
    /// </summary>
    private Int32 spins;

    /// <summary>
    /// Number of times current game left
    /// </summary>
    private Int32 chances;

    /// <summary>
    /// Seconds the next spin takes.
    /// </summary>
    private float spinTime = 0.1f;

	/// <summary>
	/// Random money group
	/// </summary>
	private float[] offer={100,150,200,250,500,1000,1250,1400,1500,1750,2000,2250,2500,2700,3000,3500,4000,5000,7500, 10000, 12500, 15000, 25000, 50000, 75000,  100000, 125000, 150000, 200000, 250000, 275000, 350000, 500000, 750000, 820000, 1000000};

    // Use this for initialization
    private void Start () {
        info = GameObject.FindGameObjectWithTag ("MachineManager").GetComponent<MachineInfo> ();
	}

	/// <summary>
	/// Activate this Game
	/// </summary>
	/// <param name="c">Player requested chance.</param>
	public void StartStep(Int32 c) {
        // Both buttons stay locked until the ten spins finish and step re-enables them.
        take.GetComponentInChildren<Button>().interactable = false;
        risk.GetComponentInChildren<Button>().interactable = false;
        spins = 0;
		spinTime = 0.1f;
		chances = c;
		chance.GetComponentInChildren<Text>().text = "You have "+chances.ToString()+" more times to take the risk!";
        step();
	}

	/// <summary>
	/// When player choose to take risk, called by buttons
	/// </summary>
	public void Risk() {
		take.GetComponentInChildren<Button>().interactable = false;
		risk.GetComponentInChildren<Button>().interactable = false;
		// The retry is paid for before the spin, so the text shows the retries still left.
		chances--;
		spins=0;
		spinTime = 0.1f;
		chance.GetComponentInChildren<Text>().text = "You have "+chances.ToString()+" more times to take the risk!";
		step ();
	}

	/// <summary>
	/// Player take the win.
	/// </summary>
	public void Take() {
        //while taking the amount, disable buttons
        take.GetComponentInChildren<Button>().interactable = false;
        risk.GetComponentInChildren<Button>().interactable = false;
		// The payout sound plays only for a nonzero prize, but a zero prize still animates and
		// closes the screen.
		if (win>0) {
			GameObject.FindGameObjectWithTag ("MusicManager").GetComponentInChildren<MusicManager> ().moneyBack();
		}
        float newvalue = info.balance + win;
        // The tween drives only the score text, counting up from the old balance over one second,
        // then hide deactivates this object.
        iTween.ValueTo (gameObject, iTween.Hash("from", info.balance, "to", newvalue, "time", 1.0f, "onupdatetarget", gameObject, "onupdate", "changevalue", "oncomplete", "hide", "easetype", iTween.EaseType.easeOutQuad));
        // The balance is stored at once; it does not wait for the animation.
        info.setBalance(newvalue);
    }

	/// <summary>
	/// Hide this instance.
	/// </summary>
	private void hide() {
        gameObject.SetActive(false);
    }

	/// <summary>
	/// Change screen number
	/// </summary>
	/// <param name="newv">Newv.</param>
	private void changevalue(float newv) {
        score.GetComponentInChildren<Text> ().text = newv.ToString ("n0");
    }

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void close() {
        hide();
    }

	/// <summary>
	/// Step in this game.
	/// </summary>
	public void step() {
		// Each round is ten spins, and the value drawn on the last spin is the prize that Take
		// pays.
		if (spins<10) {
			// 70% chance rand money from offer
			if (UnityEngine.Random.Range (0, 10) >= 3) {
				win = offer [UnityEngine.Random.Range (0, offer.Length)];
                iTween.ValueTo(gameObject, iTween.Hash("from", cur, "to", win, "time", spinTime, "onupdate", "changeV", "onupdatetarget", gameObject, "oncomplete", "step", "easetype", iTween.EaseType.easeOutQuad));
            }
			// 30% 0 money
			else {
				win = 0;
                iTween.ValueTo(gameObject, iTween.Hash("from", cur, "to", 0f, "time", spinTime, "onupdate", "changeV", "onupdatetarget", gameObject, "oncomplete", "step", "easetype", iTween.EaseType.easeOutQuad));
            }
			spins++;
			// Each spin is slower than the last: the durations run 0.1, 0.125 and so on up to
			// 0.325 seconds.
			spinTime=spinTime+0.025f;
		} else {
            take.GetComponentInChildren<Button>().interactable = true;
            // Retry is offered only while chances remain.
            risk.GetComponentInChildren<Button>().interactable = chances>0;
        }
	}

	/// <summary>
	/// Change the amount
	/// </summary>
	/// <param name="newv">Newv.</param>
	private void changeV(float newv) {
        cur = newv;
        amount.GetComponentInChildren<Text> ().text = newv.ToString ("n0");
    }
}
