/*
 * Login-screen buttons. The online button starts the Facebook SDK and logs in, loading the Lobby
 * scene once logged in, and the offline button spawns the OfflineGSM prefab.
 */
using UnityEngine;

public class FacebookInit : MonoBehaviour {

	public GameObject OfflineGSM;

	public void LoginToFacebook () 
	{
		if (!FB.IsLoggedIn) {
			FB.Init(SetInit, OnHideUnity);
		}
		else
		{
			Application.LoadLevel ("Lobby");
		}
	}

	public void StartLocalGame ()
	{
		Instantiate (OfflineGSM);
	}

	private void SetInit()
	{
		// The component stays disabled while the login dialog is open, and AuthCallback re-enables
		// it.
		enabled = false;
		FB.Login ("email,public_profile,user_friends,publish_actions", AuthCallback);
	}
	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown) {
			// The game is paused while the Facebook overlay hides it, and resumed when it returns.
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
			Application.LoadLevel("Lobby");
		}
		else {
			Debug.Log("User cancelled login");
		}
	}
}
