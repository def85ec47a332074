/*
 * Each time the object is enabled, sets its Scrollbar to its starting value five times, 0.05 s
 * apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ServerList : MonoBehaviour
{
    // Use this for initialization
    private void OnEnable()
    {
        StartCoroutine(StartScroll());
    }

    public IEnumerator StartScroll()
    {
        var scroll = transform.GetComponent<Scrollbar>();
        for (int i = 0; i < 5; i++)
        {
            // Horizontal directions get 0 and vertical ones get 1.
            if (scroll.direction == Scrollbar.Direction.RightToLeft ||
                scroll.direction == Scrollbar.Direction.LeftToRight)
                scroll.value = 0;
            else
                scroll.value = 1;
            // Five passes keep reapplying the value for about 0.2 s after enable.
            yield return new WaitForSeconds(0.05f);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
