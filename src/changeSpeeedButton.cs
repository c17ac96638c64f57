/*
 * Passes the inspector speed value to the animator's speed float parameter once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class changeSpeeedButton : MonoBehaviour {
	private Animator anime;
	public float speed;
	void Start () {
		anime = GetComponent<Animator>();
		anime.SetFloat("speed",speed);
	}
}
