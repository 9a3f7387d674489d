/*
 * Opens Facebook feed dialogs for a win post and for a share. A successful share adds 10,000 to
 * the balance. The balance label is animated through iTween calling setNv, the new score is
 * posted, and a money sound plays. A successful win post hides the parent panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Feed : MonoBehaviour {

	public GameObject text, parent;

	private void PostCallback(FBResult response)
	{
		if (response.Error != null) {
			return; 
		}
		parent.SetActive (false);
	}

	private void ScoreCallback(FBResult response)
	{
		if (response.Error != null) {
			return; 
		}
	}

	private void ShareCallback(FBResult response)
	{
		// A cancelled dialog is detected only by this exact response text.
		if (response.Error != null || response.Text == "{\"cancelled\":true}") {
			return; 
		}
		
		// The label holds "n0" text such as "150,000", and double.Parse accepts the group
		// separator, which gives 150000.
		double oV = double.Parse (GameObject.FindGameObjectWithTag ("BalanceText").GetComponentInChildren<Text>().text);

		// The tween runs from oV to oV+10000 over one second with ease-out, calling setNv on each
		// step, for example 150,000 to 160,000.
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", oV,
			"to", oV+10000, 
			"time", 1.0f,
			"onupdatetarget", gameObject,
			"onupdate", "setNv",
			"name", "animation",
			"easetype", iTween.EaseType.easeOutQuad));

		// The score is posted at once with the final value and does not wait for the animation to
		// end.
		FB.API(FB.UserId+"/scores?score="+(oV+10000).ToString(), HttpMethod.POST, ScoreCallback);
		GameObject.FindGameObjectWithTag("MusicManager").GetComponentInChildren<MusicManager>().moneyBack();
	}

	private void setNv (float nV)
	{
		GameObject.FindGameObjectWithTag ("BalanceText").GetComponentInChildren<Text>().text = nV.ToString ("n0");
		
	}

	public void Post () 
	{
		string t;
		// The player's typed text is used when present, otherwise the default win message.
		if (text.GetComponentInChildren<Text> ().text != string.Empty) {
			t = text.GetComponentInChildren<Text> ().text;
		}
		else {
			t = "I just won a MEGA WIN in All-In Slots!";
		}
		FB.Feed(
			string.Empty,
			"https://apps.facebook.com/all-inslots",
			"MEGA WIN!",
			"I just won a MEGA WIN in All-In Slots!",
			t,
			"https://images.example/megawin.png"
			, string.Empty,string.Empty,
			string.Empty, string.Empty,
			null, PostCallback);
	}

	public void Share () 
	{
		FB.Feed(
			string.Empty,
			"https://apps.facebook.com/all-inslots",
			"Let's play All-In Casino | Slots!",
			"Join the best slot game on Facebook!",
			"Join the best slot game on Facebook!",
			"https://images.example/logoat512.jpg"
			, string.Empty,string.Empty,
			string.Empty, string.Empty,
			null, ShareCallback);
	}

	public void ShowVideoAd () 
	{
		appnextAndroid.setNoAdsCallback();
		appnextAndroid.setPopupClosedCallback();
		appnextAndroid.setPopupClickedCallback();
		appnextAndroid.showPopupInActivity("YOUR_APPNEXT_VIDEO_PLACEMENT_ID");
	}
}
