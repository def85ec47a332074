/*
 * Sets vSyncCount to 2 and targetFrameRate to 30 in Awake, Start and every Update, so any other
 * change to them is overwritten by the next frame.
 */
using UnityEngine;

public class LimitFrameRate : MonoBehaviour {
	
	void Awake () {
		QualitySettings.vSyncCount = 2;
		Application.targetFrameRate = 30;
	}
	void Start () {
        QualitySettings.vSyncCount = 2;
        Application.targetFrameRate = 30;
    }
	
	void Update () {
        QualitySettings.vSyncCount = 2;
        Application.targetFrameRate = 30;
    }
}
