/*
 * Shows only the child rows whose Name text contains the text of s, ignoring case, and an empty
 * query shows every row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class iSearch : MonoBehaviour {
	public GameObject s;
	
	public void Search() {
		foreach(Transform t in transform) {
			t.gameObject.SetActive(true);
			if(!t.FindChild("Name").gameObject.GetComponentInChildren<Text>().text.ToLower().Contains(s.GetComponentInChildren<Text>().text.ToLower()))
				t.gameObject.SetActive(false);
			else
				t.gameObject.SetActive(true);
		}
	}
}
