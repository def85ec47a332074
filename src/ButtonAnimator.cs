/*
 * Plays the button animation on this object's Animator by firing the Highlighted, Normal or
 * Pressed trigger on pointer enter, exit and down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnimator : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
 {
    Animator buttonAnimator;

    // Use this for initialization
    void Start () 
     {
        buttonAnimator = GetComponent<Animator>();
    }

    public void OnPointerEnter(PointerEventData eventData)
     {
        buttonAnimator.SetTrigger("Highlighted");
    }

    public void OnPointerExit(PointerEventData eventData)
     {
        buttonAnimator.SetTrigger("Normal");
    }

    public void OnPointerDown(PointerEventData eventData)
     {
        buttonAnimator.SetTrigger("Pressed");
    }
}
