/*
 * Click handler that goes back one menu level through MenuManager.GoBack.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour {

    public void Clicked()
    {
        MenuManager.instance.GoBack();
    }
}
