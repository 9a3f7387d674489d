/*
 * Runs one slot machine screen. Start reads the machine's sprites, fonts, colors and bet settings
 * from the MachineInfo found by tag, then loads the starting balance from Facebook scores when
 * online or from PlayerPrefs when offline. spin checks that the balance covers the stake, locks
 * the buttons, tweens the shown balance down and starts every reel Item. CheckMachine reads the
 * landed Item types, scores each payline and the scatters, credits the win and starts the win
 * effects. animate, animate2 and animate3 cycle through the winning lines by chaining iTween
 * oncomplete callbacks; they share index, linesToAnimate and itemsToAnimate with stopAnimation,
 * which ends that cycle.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine.UI;

public class GameOperations : MonoBehaviour {
    public GameObject ShowAd;
    public GameObject fbAd;
    public GameObject Ad;
    public GameObject background;
    public GameObject lobby;
    public GameObject paytable;
    public GameObject lines;
    public GameObject bet;
    public GameObject totalBet;
    public GameObject win;
    public GameObject spinButton;
    public GameObject balanceText;
    /// <summary>
    /// Each entry gets the color at the same position in info.colors, so info.colors needs at least
    /// as many entries as this array.
    /// </summary>
    public GameObject[] Texts;
    public GameObject[] arrows;
    /// <summary>
    /// Cells of one reel, indexed by the row that payData.line gives for that reel. The scatter
    /// scan in CheckMachine reads rows 0 to 2, so each reel array needs at least three cells.
    /// </summary>
    public GameObject[] Wheel1;
    public GameObject[] Wheel2;
    public GameObject[] Wheel3;
    public GameObject[] Wheel4;
    public GameObject[] Wheel5;
    public GameObject[] items;
    /// <summary>
    /// Indexed by payline number, both from linesToAnimate and by the loops in showLines and
    /// hideLines.
    /// </summary>
    public GameObject[] PaylineGraphics;
    public GameObject kind4;
    public GameObject kind5;
    public GameObject mega;
    public GameObject particle;
    /// <summary>
    /// Paired by position with ItemTypeIcons, info.ItemTypes and info.ItemSprites; this array's
    /// length sets how many of them Start reads.
    /// </summary>
    public GameObject[] ItemTypeNames;
    public GameObject[] ItemTypeIcons;
    public GameObject pt;
    public GameObject wild;
    public GameObject bonus;
    public GameObject riskgame;
    public GameObject RequestManager;
    public GameObject shareMegaWin;

    private MachineInfo info;
	/// <summary>
	/// Position in linesToAnimate of the line being animated. animate3 advances it, and animate or
	/// stopAnimation set it back to 0.
	/// </summary>
	private int index;
	/// <summary>
	/// Payline numbers that won on the last check. The entry at the same position in itemsToAnimate
	/// holds that line's run length (3, 4 or 5), so the two lists must always grow and clear
	/// together.
	/// </summary>
	public List<int> linesToAnimate = new List<int> ();
	public List<int> itemsToAnimate = new List<int> ();
    private PayData payData = new PayData();

    /// <summary>
    /// Banner scales captured in Start. stopAnimation restores them because a tween cut off halfway
    /// can leave a banner at 1.1.
    /// </summary>
    private Vector3 originKind4;
    private Vector3 originKind5;
    private Vector3 originMega;
    /// <summary>
    /// Read once in Start. It decides Facebook scores against PlayerPrefs, and the request panel
    /// against the ad when the balance is short.
    /// </summary>
    private bool OnlineModeEnabled;

	// Use this for initialization
	void Start () {
        // info must be found first, because every later line in Start reads from it.
        info = GameObject.FindGameObjectWithTag("MachineManager").GetComponent<MachineInfo>();
        items = GameObject.FindGameObjectsWithTag("Item");
        OnlineModeEnabled = GameObject.FindGameObjectWithTag("GSM").GetComponentInChildren<GameStateManager>().online;
        if (OnlineModeEnabled)
            {
                // The balance arrives later in getScore; until then this branch leaves the balance
                // text untouched.
                FB.API("me/scores", Facebook.HttpMethod.GET, getScore);

                fbAd.SetActive(true);
                Ad.SetActive(false);
            }
            else
            {
                fbAd.SetActive(false);
                Ad.SetActive(true);
            // Offline balance comes from the "OfflineScore" key, or 100000 if the key is absent.
            info.setBalance(PlayerPrefs.GetFloat("OfflineScore", 100000));
            balanceText.GetComponentInChildren<Text>().text = PlayerPrefs.GetFloat("OfflineScore", 100000).ToString("n0");
            }
        lines.GetComponentInChildren<Text>().text = info.PayLines.ToString();
        // info.betIndex selects the bet per line from payData.BetPerLine.
        bet.GetComponentInChildren<Text>().text = payData.BetPerLine[info.betIndex].ToString("n0");
        spinButton.GetComponentInChildren<Image>().sprite = info.spin;
        kind4.GetComponentInChildren<Image>().sprite = info.kind4;
        kind5.GetComponentInChildren<Image>().sprite = info.kind5;
        mega.GetComponentInChildren<Image>().sprite = info.mega;
        // Scales are recorded before the banners are hidden, so stopAnimation has a resting size
        // to return to.
        originMega = mega.transform.localScale;
        originKind4 = kind4.transform.localScale;
        originKind5 = kind5.transform.localScale;
        kind4.SetActive(false);
        mega.SetActive(false);
        kind5.SetActive(false);
        // The total stake is paylines times bet per line; for example, 20 lines at 50 gives 1000,
        // which "n0" formats with group separators and no decimals.
        totalBet.GetComponentInChildren<Text>().text = (info.PayLines * payData.BetPerLine[info.betIndex]).ToString("n0");
        win.GetComponentInChildren<Text>().text = "0";
        background.GetComponentInChildren<SpriteRenderer>().sprite = info.Theme;
        lobby.GetComponentInChildren<Image>().sprite = info.lobby;
        paytable.GetComponentInChildren<Image>().sprite = info.paytable;
        int j = 0;
        foreach (GameObject g in Texts)
        {
            g.GetComponentInChildren<Text>().font = info.MainFont;
            g.GetComponentInChildren<Text>().color = info.colors[j];
            j++;
        }
        foreach(GameObject arr in arrows)
        {
            arr.GetComponentInChildren<Image>().sprite = info.arrow;
        }
        int t = 0;
        // Item type names and icons are filled by position from the machine's item type and sprite
        // lists.
        foreach(GameObject b in ItemTypeNames)
        {
            b.GetComponentInChildren<Text>().text = info.ItemTypes[t];
            ItemTypeIcons[t].GetComponentInChildren<Image>().sprite = info.ItemSprites[t];
            t++;
        }
        wild.GetComponentInChildren<Image>().sprite = info.Wild;
        bonus.GetComponentInChildren<Image>().sprite = info.Scatter;
        pt.SetActive(false);
    }
    /// <summary>
    /// Callback for the "me/scores" request. It sets the online balance from the first parsed
    /// reply.
    /// </summary>
    void getScore(FBResult result)
    {
        // On any error the balance stays as it was, with no retry.
        if (result.Error != null)
        {
            return;
        }
        // The reply is expected to be a JSON object holding a "data" array of score objects.
        var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
        var scores = dict["data"] as List<object>;
        // A player with no stored score starts at 100000.
        if (scores.Count == 0)
        {
            info.setBalance(100000);
            balanceText.GetComponentInChildren<Text>().text = info.balance.ToString("n0");
        }
        else
        {
            // Each entry overwrites the balance, so the last entry's score is the one that stays.
            foreach (var score in scores)
            {
                var entry = score as Dictionary<string, object>;
                info.setBalance(System.Convert.ToInt32(entry["score"]));
                balanceText.GetComponentInChildren<Text>().text = System.Convert.ToInt32(entry["score"].ToString()).ToString("n0");
            }
        }
    }
    /// <summary>
    /// Stops the win-line cycle and resets the banners. When linesToAnimate is empty it does
    /// nothing at all.
    /// </summary>
    public void stopAnimation()
    {
        if (linesToAnimate.Count > 0)
        {
            linesToAnimate.Clear();
            itemsToAnimate.Clear();
            try
            {
                // iTween.Stop with no arguments stops every iTween in the scene, including any
                // balance or win count. Any exception it throws is swallowed.
                iTween.Stop();
            }
            catch (System.Exception) { }
            index = 0;
            kind4.transform.localScale = originKind4;
            kind5.transform.localScale = originKind5;
            mega.transform.localScale = originMega;
            mega.SetActive(false);
            kind4.SetActive(false);
            kind5.SetActive(false);
        }
    }
    /// <summary>
    /// Locks spin, paytable, lobby and the first four arrows for the duration of a spin;
    /// CheckMachine unlocks the same set. arrows must hold at least four entries.
    /// </summary>
    public void disableButtons()
    {
        spinButton.GetComponentInChildren<Button>().interactable = false;
        paytable.GetComponentInChildren<Button>().interactable = false;
        arrows[0].GetComponentInChildren<Button>().interactable = false;
        arrows[1].GetComponentInChildren<Button>().interactable = false;
        arrows[2].GetComponentInChildren<Button>().interactable = false;
        arrows[3].GetComponentInChildren<Button>().interactable = false;
        lobby.GetComponentInChildren<Button>().interactable = false;
    }
	public void spin()
	{
        // A spin needs balance of at least bet times PayLines; for example, a balance of 1000 with
        // bet 50 on 20 lines is just enough.
        if(info.balance >= info.bet * info.PayLines)
        {
            GameObject.FindGameObjectWithTag("MusicManager").GetComponentInChildren<MusicManager>().Spin();
            // This must run before the balance tween below starts, because its iTween.Stop would
            // otherwise kill that tween and chargeSpin would never run.
            stopAnimation();
            mega.SetActive(false);
            kind4.SetActive(false);
            kind5.SetActive(false);
            foreach(GameObject g in PaylineGraphics)
            {
                g.SetActive(false);
            }
            disableButtons();
            // This tween only counts down the displayed balance. The real deduction happens in
            // chargeSpin when the tween ends.
            iTween.ValueTo(gameObject, iTween.Hash("from", info.balance, "to", info.balance - info.bet * info.PayLines, "time", 1, "onupdatetarget", gameObject, "onupdate", "showBalance", "oncomplete", "chargeSpin", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
            // Starts every reel item; the win value and its text are zeroed here, so
            // CheckMachine's totals start from 0.
            foreach (GameObject g in items)
            {
                g.GetComponentInChildren<Item>().StartStep();
                info.setWin(0);
                win.GetComponentInChildren<Text>().text = "0";
            }
        }
        else
        {
            // When the stake is not covered, the player is offered more credit: the request panel
            // when online, the ad panel when offline.
            if (OnlineModeEnabled)
            {
                RequestManager.SetActive(true);
                RequestManager.GetComponentInChildren<iFriendManager>().init("0");
            }
            else
            {
                ShowAd.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Scores the reels as they have landed. It must run after the items have settled, because it
    /// reads each Item's type.
    /// </summary>
    public void CheckMachine()
    {
        spinButton.GetComponentInChildren<Button>().interactable = true;
        paytable.GetComponentInChildren<Button>().interactable = true;
        arrows[0].GetComponentInChildren<Button>().interactable = true;
        arrows[1].GetComponentInChildren<Button>().interactable = true;
        arrows[2].GetComponentInChildren<Button>().interactable = true;
        arrows[3].GetComponentInChildren<Button>().interactable = true;
        lobby.GetComponentInChildren<Button>().interactable = true;
        int scatterCount = 0;
        //Check for HIT ANIMATION
        for (int l = 0; l < info.PayLines; l++)
        {
            for (int i = 0; i < info.ItemTypes.Length; i++)
            {
                int inARow = 0;
                int wildInARow = 0;
                if (Wheel1[payData.line[l, 0]].GetComponentInChildren<Item>().type == info.ItemTypes[i] || Wheel1[payData.line[l, 0]].GetComponentInChildren<Item>().type == "Wild")
                {
                    inARow++;
                    if (Wheel1[payData.line[l, 0]].GetComponentInChildren<Item>().type == "Wild")
                        wildInARow++;
                    if (Wheel2[payData.line[l, 1]].GetComponentInChildren<Item>().type == info.ItemTypes[i] || Wheel2[payData.line[l, 1]].GetComponentInChildren<Item>().type == "Wild")
                    {
                        inARow++;
                        if (Wheel2[payData.line[l, 1]].GetComponentInChildren<Item>().type == "Wild")
                            wildInARow++;
                        if (Wheel3[payData.line[l, 2]].GetComponentInChildren<Item>().type == info.ItemTypes[i] || Wheel3[payData.line[l, 2]].GetComponentInChildren<Item>().type == "Wild")
                        {
                            inARow++;
                            if (Wheel3[payData.line[l, 2]].GetComponentInChildren<Item>().type == "Wild")
                                wildInARow++;
                            if (Wheel4[payData.line[l, 3]].GetComponentInChildren<Item>().type == info.ItemTypes[i] || Wheel4[payData.line[l, 3]].GetComponentInChildren<Item>().type == "Wild")
                            {
                                inARow++;
                                if (Wheel4[payData.line[l, 3]].GetComponentInChildren<Item>().type == "Wild")
                                    wildInARow++;
                                if (Wheel5[payData.line[l, 4]].GetComponentInChildren<Item>().type == info.ItemTypes[i] || Wheel5[payData.line[l, 4]].GetComponentInChildren<Item>().type == "Wild")
                                {
                                    inARow++;
                                    if (Wheel5[payData.line[l, 4]].GetComponentInChildren<Item>().type == "Wild")
                                        wildInARow++;
                                }
                            }
                        }
                    }
                }
                // A run of three or more pays only if it holds at least one non-wild cell. For
                // example, Wild, Wild, Cherry pays as three Cherries (inARow 3, wildInARow 2),
                // while Wild, Wild, Wild, X pays for no type.
                if (inARow >= 3 && inARow > wildInARow)
                {
                    linesToAnimate.Add(l);
                    itemsToAnimate.Add(inARow);
                }
                // The payout is payData.scores[i, inARow - 3] times the bet per line, so columns
                // 0, 1 and 2 hold the 3, 4 and 5 of a kind pays. For example, scores[i, 1] = 20 at
                // a bet of 50 adds 1000. The win is updated at once, so the next line's count-up
                // starts from the running total.
                if (inARow == 3 && inARow > wildInARow)
                {
                    iTween.ValueTo(gameObject, iTween.Hash("from", info.win, "to", info.win + payData.scores[i, inARow - 3] * payData.BetPerLine[info.betIndex], "time", 1, "onupdatetarget", gameObject, "onupdate", "showWin", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
                    info.setWin(info.win + payData.scores[i, inARow - 3] * payData.BetPerLine[info.betIndex]);
                }
                else if (inARow == 4 && inARow > wildInARow)
                {
                    iTween.ValueTo(gameObject, iTween.Hash("from", info.win, "to", info.win + payData.scores[i, inARow - 3] * payData.BetPerLine[info.betIndex], "time", 1, "onupdatetarget", gameObject, "onupdate", "showWin", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
                    info.setWin(info.win + payData.scores[i, inARow - 3] * payData.BetPerLine[info.betIndex]);
                }
                else if (inARow == 5 && inARow > wildInARow)
                {
                    iTween.ValueTo(gameObject, iTween.Hash("from", info.win, "to", info.win + payData.scores[i, inARow - 3] * payData.BetPerLine[info.betIndex], "time", 1, "onupdatetarget", gameObject, "onupdate", "showWin", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
                    info.setWin(info.win + payData.scores[i, inARow - 3] * payData.BetPerLine[info.betIndex]);
                }
            }
        }
        // Scatters are counted on rows 0 to 2 of every reel, whatever paylines are active, and the
        // count is capped at 5.
        for (int i = 0; i < 3; i++)
        {
            if (Wheel1[i].GetComponentInChildren<Item>().type == "Scatter" && scatterCount < 5)
                scatterCount++;
            if (Wheel2[i].GetComponentInChildren<Item>().type == "Scatter" && scatterCount < 5)
                scatterCount++;
            if (Wheel3[i].GetComponentInChildren<Item>().type == "Scatter" && scatterCount < 5)
                scatterCount++;
            if (Wheel4[i].GetComponentInChildren<Item>().type == "Scatter" && scatterCount < 5)
                scatterCount++;
            if (Wheel5[i].GetComponentInChildren<Item>().type == "Scatter" && scatterCount < 5)
                scatterCount++;
        }
        // Three or more scatters open the risk game, which is given the scatter count.
        if (scatterCount >= 3)
        {
            riskgame.SetActive(true);
            riskgame.GetComponentInChildren<RiskGame>().StartStep(scatterCount);
        }
        // Starts the win-line cycle; it returns at once when no line won.
        animate();
        info.setMachine(0);
        if(info.win > 0)
            GameObject.FindGameObjectWithTag("MusicManager").GetComponentInChildren<MusicManager>().moneyBack();
        // The count-up only shows the win on the balance; commitWin adds it at once, so a spin or
        // arrow that stops the count-up loses no win.
        iTween.ValueTo(gameObject, iTween.Hash("from", info.balance, "to", info.balance + info.win, "time", 1, "onupdatetarget", gameObject, "onupdate", "showBalance", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
        commitWin();
        // Mega win needs more than ten times the total stake; for example, at 50 per line on 20
        // lines, 10001 triggers it and 10000 does not. The banner grows to 1.2 over 0.4 s, then
        // megaStep2 shrinks it over 1.8 s, then megaStep3 hides it.
        if (info.win > 10 * (info.bet * info.PayLines))
        {
            mega.SetActive(true);
            iTween.ScaleTo(mega, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "time", 0.4f, "oncompletetarget", gameObject, "oncomplete", "megaStep2", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
            particle.GetComponentInChildren<ParticleSystem>().Emit(35);
            // The 2.2 s delay equals 0.4 + 1.8, so the share panel appears as the mega banner
            // finishes.
            if (OnlineModeEnabled)
                Invoke("showMegaShare", 2.2f);
        }
    }

    /// <summary>
    /// This method and the other tween and Invoke targets are called by name as strings, so
    /// renaming them silently breaks those callbacks.
    /// </summary>
    private void showMegaShare()
    {
        shareMegaWin.SetActive(true);
    }

    private void megaStep2()
    {
        particle.GetComponentInChildren<ParticleSystem>().Emit(35);
        iTween.ScaleTo(mega, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 1.8f, "oncompletetarget", gameObject, "oncomplete", "megaStep3", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
    }


    void megaStep3()
    {
        mega.SetActive(false);
    }

	/// <summary>
	/// Shows the current winning line and pulses its cells to 1.1. Only the reel 1 tween carries
	/// the oncomplete, so animate2 fires once per step. When index passes the end it wraps to 0, so
	/// the cycle repeats until stopAnimation empties the lists.
	/// </summary>
	void animate()
	{
		if(index >= linesToAnimate.Count && linesToAnimate.Count != 0){
			index = 0;
		}
		else if(linesToAnimate.Count == 0){
			return;
		}
		PaylineGraphics [linesToAnimate[index]].SetActive (true);
		if(itemsToAnimate[index] == 3){
			iTween.ScaleTo(Wheel1[payData.line[linesToAnimate[index], 0]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f,"oncompletetarget", gameObject,  "oncomplete", "animate2", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel2[payData.line[linesToAnimate[index], 1]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel3[payData.line[linesToAnimate[index], 2]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
		}
		else if(itemsToAnimate[index] == 4){
			kind4.SetActive(true);
			iTween.ScaleTo(kind4, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.4f, "easetype", iTween.EaseType.easeOutQuad, "name", "animation"));
			iTween.ScaleTo(Wheel1[payData.line[linesToAnimate[index], 0]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f,"oncompletetarget", gameObject,  "oncomplete", "animate2", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel2[payData.line[linesToAnimate[index], 1]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel3[payData.line[linesToAnimate[index], 2]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel4[payData.line[linesToAnimate[index], 3]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
		}
		else{
			kind5.SetActive(true);
			iTween.ScaleTo(kind5, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.4f, "easetype", iTween.EaseType.easeOutQuad, "name", "animation"));
			iTween.ScaleTo(Wheel1[payData.line[linesToAnimate[index], 0]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f,"oncompletetarget", gameObject,  "oncomplete", "animate2", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel2[payData.line[linesToAnimate[index], 1]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel3[payData.line[linesToAnimate[index], 2]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel4[payData.line[linesToAnimate[index], 3]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel5[payData.line[linesToAnimate[index], 4]], iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
		}
	}
	/// <summary>
	/// Shrinks the same cells and banner back to scale 1; the reel 1 tween's completion calls
	/// animate3.
	/// </summary>
	void animate2()
	{
		if(itemsToAnimate[index] == 3){
			iTween.ScaleTo(Wheel1[payData.line[linesToAnimate[index], 0]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f,"oncompletetarget", gameObject,  "oncomplete", "animate3", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel2[payData.line[linesToAnimate[index], 1]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel3[payData.line[linesToAnimate[index], 2]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
		}
		else if(itemsToAnimate[index] == 4){
			iTween.ScaleTo(kind4, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "easetype", iTween.EaseType.easeOutQuad, "name", "animation"));
			iTween.ScaleTo(Wheel1[payData.line[linesToAnimate[index], 0]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f,"oncompletetarget", gameObject,  "oncomplete", "animate3", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel2[payData.line[linesToAnimate[index], 1]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel3[payData.line[linesToAnimate[index], 2]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel4[payData.line[linesToAnimate[index], 3]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
		}
		else{
			iTween.ScaleTo(kind5, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "easetype", iTween.EaseType.easeOutQuad, "name", "animation"));
			iTween.ScaleTo(Wheel1[payData.line[linesToAnimate[index], 0]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f,"oncompletetarget", gameObject,  "oncomplete", "animate3", "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel2[payData.line[linesToAnimate[index], 1]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel3[payData.line[linesToAnimate[index], 2]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel4[payData.line[linesToAnimate[index], 3]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Wheel5[payData.line[linesToAnimate[index], 4]], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.6f, "name", "animation", "easetype", iTween.EaseType.easeOutQuad));
		}
	}
	/// <summary>
	/// Hides this step's banner and payline graphic, then moves to the next winning line and loops
	/// back into animate.
	/// </summary>
	void animate3()
	{
		if(itemsToAnimate[index] == 4){
			kind4.SetActive(false);
		}
		else if(itemsToAnimate[index] == 5){
			kind5.SetActive(false);
		}
		PaylineGraphics [linesToAnimate[index]].SetActive (false);
		index ++;
		animate ();
	}
    /// <summary>
    /// Shows the graphics of the active paylines and hides the rest. CancelInvoke makes each press
    /// restart the 2 s hide timer, so an earlier timer cannot hide the lines early.
    /// </summary>
    public void showLines()
    {
        CancelInvoke("hideLines");
        for (int i = 0; i < info.PayLines; i++)
        {
            PaylineGraphics[i].SetActive(true);
        }
        for(int i = info.PayLines; i < PaylineGraphics.Length; i ++)
        {
            PaylineGraphics[i].SetActive(false);
        }
        Invoke("hideLines", 2);
    }
    public void hideLines()
    {
        for(int i=0; i<PaylineGraphics.Length; i++)
        {
            PaylineGraphics[i].SetActive(false);
        }
    }
    /// <summary>
    /// Commits the win to the real balance as the count-up on screen starts.
    /// </summary>
    private void commitWin()
    {
        info.setBalance(info.balance + info.win);
    }
    /// <summary>
    /// Runs as the oncomplete of spin's balance tween and deducts the stake from the balance as it
    /// stands at that moment.
    /// </summary>
    private void chargeSpin()
    {
        info.setBalance(info.balance - info.bet * info.PayLines);
    }
    /// <summary>
    /// iTween onupdate targets: they receive each tweened float and show it rounded with group
    /// separators.
    /// </summary>
    void showWin(float newValue){
        win.GetComponentInChildren<Text>().text = newValue.ToString("n0");
    }
    void showBalance(float newValue){
        balanceText.GetComponentInChildren<Text>().text = newValue.ToString("n0");
    }
}
