using UnityEngine;

/// <summary>
/// Says whether the game is played online, and lives across level loads. An instance made later,
/// such as the offline one from the start screen, takes the place of the earlier one; an offline
/// one then loads the Lobby.
/// </summary>
public class GameStateManager : MonoBehaviour {

	public bool online = true;

	void Awake () {
		foreach (GameObject g in GameObject.FindGameObjectsWithTag ("GSM")) {
			if (g != gameObject)
				Destroy (g);
		}
		DontDestroyOnLoad (gameObject);
		if (!online)
			Application.LoadLevel ("Lobby");
	}
}
