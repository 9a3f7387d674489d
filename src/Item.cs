using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of a reel. StartStep spins it through random symbols and stops it on one; the last cell
/// to stop has GameOperations score the reels.
/// </summary>
public class Item : MonoBehaviour {

	public string type;
	private MachineInfo info;
	private int steps;

	void Start () {
		info = GameObject.FindGameObjectWithTag ("MachineManager").GetComponent<MachineInfo> ();
	}

	public void StartStep () {
		// 1.2 to 1.9 seconds, longer than the count-down of the spin's cost.
		steps = Random.Range (12, 20);
		step ();
	}

	private void step () {
		int r = Random.Range (0, info.ItemTypes.Length + 2);
		if (r < info.ItemTypes.Length) {
			type = info.ItemTypes [r];
			GetComponent<Image> ().sprite = info.ItemSprites [r];
		} else if (r == info.ItemTypes.Length) {
			type = "Wild";
			GetComponent<Image> ().sprite = info.Wild;
		} else {
			type = "Scatter";
			GetComponent<Image> ().sprite = info.Scatter;
		}
		steps--;
		if (steps > 0) {
			Invoke ("step", 0.1f);
			return;
		}
		info.setMachine (info.machine + 1);
		if (info.machine == GameObject.FindGameObjectsWithTag ("Item").Length)
			GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameOperations> ().CheckMachine ();
	}
}
