/*
 * Stores the most recently awoken instance in a static field and has no other behaviour.
 */
using UnityEngine;

public class LeaderboardText : MonoBehaviour {

	public static LeaderboardText instance;


	void Awake () {
		instance = this;
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
