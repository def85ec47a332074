/*
 * Turns the Escape key, and the app being paused, into a submit event on the press object, as if
 * it had been clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BackMenu : MonoBehaviour {
    public GameObject press;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetKeyDown(KeyCode.Escape))
	    {
	        PointerEventData pointer = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(press, pointer, ExecuteEvents.submitHandler);
        }
	}


    void OnApplicationPause(bool paused)
    {
        Debug.Log("paused");
        // Pausing freezes game time by setting timeScale to 0 and submits press. Resuming sets
        // timeScale back to 1.
        if (paused)
        {
            Time.timeScale = 0f;
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(press, pointer, ExecuteEvents.submitHandler);
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

}
