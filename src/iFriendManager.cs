/*
 * Loads the player's friends or invitable friends through the Facebook SDK and spawns one prefab
 * row per friend under parent. It tracks the checked friends' ids in id, and add and remove keep
 * the send button's interactable state in step with that list. Up to fifty rows start checked.
 * SendRequests or SendInvitations pass id to an app request. On success the request callback hides
 * holder, while the invitation callback credits and animates the balance first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook;
using Facebook.MiniJSON;

public class iFriendManager : MonoBehaviour {	
	public int maxInvitations = 40;
	public int Invites = 0;
	public GameObject button;
	public GameObject prefab;
	public GameObject parent;
	public GameObject holder;
	public GameObject balance;
	public List<string> id = new List<string>();

	/// <summary>
	/// Fetches only while id is empty, so calling again after friends were loaded spawns no
	/// duplicate rows; type "1" picks invitable friends, any other value the plain friends list.
	/// </summary>
	public void init(string type){
		if (id.Count == 0) {
			if (type == "1")
				FB.API("me/invitable_friends", HttpMethod.GET, invitableCallBack);
			else
				FB.API("me/friends", HttpMethod.GET, requestCallBack);
		}
	}
	
	public void SendRequests() {
		FB.AppRequest("I need your help!",
		              id.ToArray(),
		              null,
		              null,
		              null,
		              "Request",
		              "Can you give me credits to play All-In Slots?", 
		              LogCallBack );
	}
	
	public void SendInvitations() {
		FB.AppRequest("Join All-in Slots club to play with me!",
		              id.ToArray(),
		              null,
		              null,
		              null,
		              "Invitation",
		              "Join All-In Slots club and play with me!", 
		              ILogCallBack );
	}
	
	public void selectAll() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("iToggle");
		foreach(GameObject o in objs) {
			o.GetComponentInChildren<Toggle>().isOn = true;
		}
	}
	
	/// <summary>
	/// The send button is interactable exactly while id holds at least one entry.
	/// </summary>
	public void add(string s) {
		id.Add(s);
		if (id.Count > 0)
			button.GetComponentInChildren<Button>().interactable = true;
		else
			button.GetComponentInChildren<Button>().interactable = false;
	}
	
	public void remove(string s) {
		// RemoveAll drops every copy of s, so an id added twice is cleared by one call.
		id.RemoveAll(obj => obj == s);
		if (id.Count > 0)
			button.GetComponentInChildren<Button>().interactable = true;
		else
			button.GetComponentInChildren<Button>().interactable = false;
	}
	
	private void invitableCallBack(FBResult result) {
		if (result.Error != null)
			return;
		var dict = Json.Deserialize(result.Text) as Dictionary<string,object>;
		var arr = dict["data"] as List<object>;
		foreach(object a in arr) {
			Dictionary<string,object> dc = a as Dictionary<string,object>;
			
			GameObject temp = (GameObject)Instantiate(prefab,new Vector3(0,0,0),Quaternion.identity);
			temp.transform.SetParent(parent.transform);
			temp.transform.localScale = new Vector3(1,1,1);
			// Invitable entries carry their own picture URL under picture.data.url, whereas
			// requestCallBack builds one from the friend id.
			var pic = dc["picture"] as Dictionary<string,object>;
			pic = pic["data"] as Dictionary<string,object>;
			StartCoroutine(getImage(pic["url"].ToString(),temp.transform.FindChild("Image").gameObject));
			
			temp.transform.FindChild("Name").GetComponentInChildren<Text>().text = dc["name"].ToString();
			temp.GetComponentInChildren<iFriend>().set(dc["name"].ToString(),dc["id"].ToString());
			// Pre-checks rows while fewer than fifty ids are selected, so in a fresh list the
			// first fifty friends start checked and later rows start unchecked.
			if (id.Count < 50) {
				add(dc["id"].ToString());
				temp.transform.FindChild("Toggle").GetComponentInChildren<Toggle>().isOn = true;
			}
		}
	}
	
	void requestCallBack(FBResult result){
		if (result.Error != null)
			return;
		
		var dict = Json.Deserialize(result.Text) as Dictionary<string,object>;
		var arr = dict["data"] as List<object>;
		foreach(object a in arr) {
			Dictionary<string,object> dc = a as Dictionary<string,object>;
			
			GameObject temp = (GameObject)Instantiate(prefab,new Vector3(0,0,0),Quaternion.identity);
			temp.transform.SetParent(parent.transform);
			temp.transform.localScale = new Vector3(1,1,1);
			string s = "https://graph.facebook.com/"+dc["id"]+"/picture"; 
			StartCoroutine(getImage(s,temp.transform.FindChild("Image").gameObject));
			
			temp.transform.FindChild("Name").GetComponentInChildren<Text>().text = dc["name"].ToString();
			temp.GetComponentInChildren<iFriend>().set(dc["name"].ToString(),dc["id"].ToString());
			if (id.Count < 50) {
				add(dc["id"].ToString());
				temp.transform.FindChild("Toggle").GetComponentInChildren<Toggle>().isOn = true;
			}
		}
	}
	
	IEnumerator getImage(string s, GameObject go){
		WWW url = new WWW(s);
		yield return url;
		// Takes the 50 by 50 pixel region at the texture's bottom-left corner, with a bottom-left
		// pivot and 100 pixels per unit.
		Sprite sprite = Sprite.Create(url.texture,new Rect(0,0,50,50),new Vector2(0,0),100);
		go.GetComponentInChildren<Image>().sprite = sprite;		
	}
	
	void LogCallBack(FBResult r){
		if (r.Error != null)
			return;
		
		holder.SetActive(false);
	}
	
	void ILogCallBack(FBResult r){
		if (r.Error != null)
			return;
		
		// Each invited friend is worth 250 credits: with 3 ids and a shown balance of 1000, the
		// posted score and the tween target are both 1750.
		float x = id.Count * 250;
		balance = GameObject.FindWithTag("BalanceText");
		// The balance is read back from the displayed text, so that text must parse as a double.
		double tmp = double.Parse(balance.GetComponentInChildren<Text>().text);
		FB.API("me/scores?score="+(tmp+x).ToString(), HttpMethod.POST, null); 
		// Over one second the tween calls tweenOnUpdateCallBack with values running from the old
		// balance to the new one, then tweenOnCompleteCallBack hides holder.
		iTween.ValueTo(gameObject,iTween.Hash("from",tmp,"to",tmp+x,"time",1.0f,"onupdatetarget",gameObject,"onupdate","tweenOnUpdateCallBack","oncomplete","tweenOnCompleteCallBack","easetype",iTween.EaseType.easeOutQuad));
	}
	
	void tweenOnUpdateCallBack(float newV){
		balance.GetComponentInChildren<Text>().text = newV.ToString("n0");
	}
	
	void tweenOnCompleteCallBack(GameObject mm){
		holder.SetActive(false);
	}
}
