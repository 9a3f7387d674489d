using UnityEngine;

/// <summary>
/// Plays the game's sounds.
/// </summary>
public class MusicManager : MonoBehaviour {

	public AudioClip spin, money;

	public void Spin () {
		GetComponent<AudioSource> ().PlayOneShot (spin);
	}

	public void moneyBack () {
		GetComponent<AudioSource> ().PlayOneShot (money);
	}
}
