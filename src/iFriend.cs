using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a friends panel: ticking or unticking its Toggle adds or removes the friend's id at
/// the panel's iFriendManager.
/// </summary>
public class iFriend : MonoBehaviour {

	public string Name, id;

	public void set (string n, string i) {
		Name = n;
		id = i;
	}

	// Listens from Start on: the tick that iFriendManager gives a new row with its id is not added again.
	void Start () {
		GetComponentInChildren<Toggle> ().onValueChanged.AddListener (changed);
	}

	private void changed (bool on) {
		if (on)
			GetComponentInParent<iFriendManager> ().add (id);
		else
			GetComponentInParent<iFriendManager> ().remove (id);
	}
}
