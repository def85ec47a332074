/*
 * Two-position scrollbar for the game mode: value 1 means FFA and 0 means Teams, stored in
 * PlayerPrefs as "gamemode". When released, it snaps to the nearer end over 0.15 seconds.
 * ChangeValue saves only exact 0 or 1, so positions partway along are never stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameModeSlider : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

    public Scrollbar scroll;

    // Use this for initialization
    void Start () {
        scroll.value = PlayerPrefs.GetInt("gamemode", 1);
        ChangeValue(scroll.value);
    }

    public void ChangeValue(float value)
    {
        if (value == 0f || value == 1f)
        {
            
            PlayerPrefs.SetInt("gamemode", (int)value);
        }
    }

    public static GameMode GetCurrentMode()
    {
        if(PlayerPrefs.GetInt("gamemode", 1) == 1)
        {
            return GameMode.FFA;
        }else
        {
            return GameMode.Teams;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release at exactly 0.5 snaps to 0, which means Teams.
        if (scroll.value <= 0.5f)
        {
            StopAllCoroutines();
            StartCoroutine(SmoothGoToValue(0f));
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(SmoothGoToValue(1f));
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Grabbing the scrollbar stops any snap that is still running, so the two don't fight.
        StopAllCoroutines();
    }

    IEnumerator SmoothGoToValue(float value)
    {
        float startVal = scroll.value;
        float elapsedTime = 0f;
        while(elapsedTime < 0.15f)
        {
            elapsedTime += Time.deltaTime;
            var t = elapsedTime / 0.15f;
            scroll.value = Mathf.SmoothStep(startVal, value, t);
            yield return null;
        }

        // Sets the end value exactly, so the scrollbar rests at precisely 0 or 1.
        scroll.value = value;
    }
}
