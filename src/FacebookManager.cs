/*
 * Sets up the lobby according to the online flag on the GSM-tagged GameStateManager. Offline mode
 * shows the stored balance and swaps the two object groups. Online mode logs in if needed and
 * reads the player's score from "me/scores", seeding 100,000 when none exists. It then fetches
 * "app/scores" to fill the winner panel and build one leaderboard row per other player, with
 * pictures loaded by coroutines. The starting and friendsCount fields persist across
 * ScoresCallback calls, so rows from a later call continue below the earlier ones.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class FacebookManager : MonoBehaviour {

	public GameObject winner, friend, more, leaderBoard;
	public GameObject[] OnlineOnly, OflineOnly;
	private int friendsCount;
	/// <summary>
	/// This is the x position for the next leaderboard row, and it drops by 84 per row: -37, -121,
	/// -205.
	/// </summary>
	private float starting = -37f;
	/// <summary>
	/// The ad roll happens only on the first LateUpdate, because the flag is set after the first
	/// frame whatever the roll gave.
	/// </summary>
	private bool AdShown;
	private bool OnlineModeEnabled;

	void Awake ()
	{
		OnlineModeEnabled = GameObject.FindGameObjectWithTag ("GSM").GetComponentInChildren<GameStateManager> ().online;
		if (OnlineModeEnabled) {
			if (!FB.IsLoggedIn) {
				FB.Init (SetInit, OnHideUnity);
			}  else {
				FB.API ("me/scores", HttpMethod.GET, getScore);
				StartCoroutine (getImage ());
				more.transform.SetParent (leaderBoard.transform);
			}
		} else {
			// The offline balance comes from PlayerPrefs "OfflineScore" and defaults to 100000
			// when nothing has been saved.
			GameObject.FindGameObjectWithTag ("BalanceText").GetComponentInChildren<Text>().text = PlayerPrefs.GetFloat("OfflineScore", 100000).ToString("n0");
			foreach (GameObject g in OnlineOnly)
			{
				g.SetActive(false);
			}

			foreach (GameObject g in OflineOnly)
			{
				g.SetActive(true);
			}
		}
	}

	void LateUpdate ()
	{
		// Range(0, 10) on ints gives 0 to 9, so only 8 or 9 pass: a 20% chance.
		if (!AdShown && UnityEngine.Random.Range (0, 10) > 7) {
			appnextAndroid.showPopupInActivity ("YOUR_APPNEXT_PLACEMENT_ID");
		}
		AdShown = true;
	}

	private void getScore (FBResult result) {
		if (result.Error != null) {
			return;
		}
		Dictionary<string, object> dict = Json.Deserialize (result.Text) as Dictionary<string, object>;
		List<object> data = dict ["data"] as List<object>;
		// An empty list means the player has no score yet. 100000 is posted, and setScoreDelegate
		// loads the leaderboard after the post succeeds. The label is set at once without waiting.
		if (data.Count == 0) {
			FB.API("me/scores?score=100000", HttpMethod.POST, setScoreDelegate);
			GameObject.FindGameObjectWithTag ("BalanceText").GetComponentInChildren<Text>().text = "100,000";
		}
		else 
		{
			// Every entry sends its own "app/scores" request, so ScoresCallback runs once per
			// entry, and the label ends up showing the last entry's score.
			foreach (object entry in data) {
				FB.API("app/scores", HttpMethod.GET, ScoresCallback);
				Dictionary<string, object> entryDict = entry as Dictionary<string, object>;
				// Convert.ToInt32 throws if the score text is not an integer within int range.
				GameObject.FindGameObjectWithTag ("BalanceText").GetComponentInChildren<Text>().text = Convert.ToInt32(entryDict["score"].ToString()).ToString("n0");
			}
		}
	}

	private void setScoreDelegate(FBResult r)
	{
		if (r.Error != null) {
			return;
		}
		FB.API("app/scores", HttpMethod.GET, ScoresCallback);
	}

	private int getScoreFromEntry(string value) 
	{
		int score = Convert.ToInt32 (value);
		return score;
	}

	private void ScoresCallback(FBResult result) {
		bool winnerObject = true;

		if (result.Error != null) {
			return;
		}

		Dictionary<string, object> dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		List<object> data = dict["data"] as List<object>;
		// The first entry fills the winner panel and is then removed. The list must be non-empty,
		// or data[0] throws.
		object entry = data [0];
		Dictionary<string, object> one = entry as Dictionary<string, object>;
		Dictionary<string, object> user = one["user"] as Dictionary<string, object>;
		// The welcome label is set when this entry is the logged-in user.
		if (user["id"].ToString() == FB.UserId.ToString()) {
			GameObject.FindGameObjectWithTag ("PlayerName").GetComponentInChildren<Text>().text = "Welcome\n" + user["name"].ToString();
		}
		// Set Winner Object
		if (winnerObject) {
			winner.transform.FindChild("Name").GetComponentInChildren<Text>().text = user["name"].ToString();
			winner.transform.FindChild("Score").GetComponentInChildren<Text>().text = Convert.ToInt32(one["score"].ToString()).ToString("n0");
			winner.transform.FindChild("ID").GetComponentInChildren<Text>().text = user["id"].ToString();
			StartCoroutine(getWinnerImage(user["id"].ToString()));
			winnerObject = false;
			data.RemoveAt (0);
		}
		// The remaining entries are reversed, so rows are built from the last entry back. With
		// entries A, B, C, D on a first call, A is the winner and the rows go D, C, B at x -37,
		// -121, -205.
		data.Reverse ();
		foreach (object entry2 in data) {
			Dictionary<string, object> one2 = entry2 as Dictionary<string, object>;
			Dictionary<string, object> user2 = one2["user"] as Dictionary<string, object>;
			if (user2["id"].ToString() == FB.UserId.ToString()) {
				GameObject.FindGameObjectWithTag ("PlayerName").GetComponentInChildren<Text>().text = "Welcome\n" + user2["name"].ToString();
			}
			// Set Winner Object
			if (winnerObject) {
				winner.transform.FindChild("Name").GetComponentInChildren<Text>().text = user2["name"].ToString();
				winner.transform.FindChild("Score").GetComponentInChildren<Text>().text = Convert.ToInt32(one2["score"].ToString()).ToString("n0");
				winner.transform.FindChild("ID").GetComponentInChildren<Text>().text = user2["id"].ToString();
				StartCoroutine(getWinnerImage(user2["id"].ToString()));
				winnerObject = false;
			}
			// Set Leaderboard
			else {
				friendsCount++;
				// The row is created at a world position and then parented under the leaderboard.
				// Parenting keeps its world scale, so localScale is reset to 1 to match the
				// leaderboard's scaling.
				GameObject profile = (GameObject)Instantiate (friend, new Vector3 (starting, 0, 0), Quaternion.identity);
				profile.transform.SetParent (leaderBoard.transform);
				profile.transform.localScale = new Vector3 (1, 1, 1);
				profile.transform.FindChild ("Name").GetComponentInChildren<Text> ().text = user2 ["name"].ToString ();
				profile.transform.FindChild ("Score").GetComponentInChildren<Text> ().text = Convert.ToInt32 (one2 ["score"].ToString ()).ToString ("n0");
				profile.transform.FindChild ("ID").GetComponentInChildren<Text> ().text = user2 ["id"].ToString ();
				StartCoroutine (getFriendImage (user2 ["id"].ToString (), profile));
				starting -= 84;
			}
		}
	
	}

	/// <summary>
	/// The coroutine waits for the download, then cuts a 100x100 sprite matching the requested
	/// size, with a bottom-left pivot and 100 pixels per unit.
	/// </summary>
	IEnumerator getWinnerImage (string s) {
		WWW url = new WWW("https://graph.facebook.com/" + s + "/picture?width=100&height=100");
		yield return url;
		Sprite sprite = Sprite.Create(url.texture, new Rect(0, 0, 100, 100), new Vector2(0, 0), 100.0f);
		winner.transform.FindChild ("picture").GetComponentInChildren<Image>().sprite = sprite;
	}

	IEnumerator getFriendImage (string s, GameObject g) {
		WWW url = new WWW("https://graph.facebook.com/" + s + "/picture?width=100&height=100");
		yield return url;
		Sprite sprite = Sprite.Create(url.texture, new Rect(0, 0, 100, 100), new Vector2(0, 0), 100.0f);
		// This targets the row passed in, so each coroutine fills its own profile even when
		// downloads finish out of order.
		g.transform.FindChild ("picture").GetComponentInChildren<Image>().sprite = sprite;
	}

	private void SetInit()
	{
		enabled = false;
		FB.Login ("email,public_profile,user_friends,publish_actions", AuthCallback);
	}
	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown) {
			Time.timeScale = 0;
		}
		else {
			Time.timeScale = 1;
		}
	}
	private void AuthCallback(FBResult result)
	{
		enabled = true;
		if (FB.IsLoggedIn) {
			// After login it takes the same steps as the already-logged-in path in Awake.
			FB.API ("me/scores", HttpMethod.GET, getScore);
			StartCoroutine (getImage ());
			more.transform.SetParent (leaderBoard.transform);
		}
		else {
			Debug.Log("User cancelled login");
		}
	}

	IEnumerator getImage ()
	{
		// The logged-in user's own picture goes into the ProfilePicture-tagged image.
		WWW url = new WWW ("https://graph.facebook.com/" + FB.UserId + "/picture?width=100&height=100");
		yield return url;
		Sprite sprite = Sprite.Create (url.texture, new Rect (0, 0, 100, 100), new Vector2 (0, 0), 100.0f);
		GameObject.FindGameObjectWithTag ("ProfilePicture").GetComponentInChildren<Image>().sprite = sprite;
	}
}
