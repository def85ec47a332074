/*
 * Keeps navigationHistory as a stack of menu GameObjects, starting with initialScreen. GoToMenu
 * closes the top menu, pushes the target and opens it after waitTransistionTime. GoBack pops and
 * closes the top menu, then after the same wait reopens whatever is on top at that point. Animate
 * activates a menu, sorts its Canvas by stack size and fires its Animator trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

    public static MenuManager instance;
    public GameObject initialScreen;
    public float waitTransistionTime;
    public List<GameObject> navigationHistory;

    private enum AnimationDirection
    {
        In,
        Out
    }


    void Awake()
    {
        instance = this;
        navigationHistory = new List<GameObject>()
        {
            initialScreen
        };
    }
    public void GoBack()
    {
        StartCoroutine(GoBackDelay());
    }

    IEnumerator GoBackDelay()
    {
        // With timeScale at 0 the scaled wait below would never end, so time is resumed first.
        Time.timeScale = 1;
        // The bottom entry is never popped; with only one entry GoBack does nothing.
        if (navigationHistory.Count > 1)
        {
            int topMenuIndex = navigationHistory.Count - 1;
            var topMenu = navigationHistory[topMenuIndex];
            navigationHistory.RemoveAt(topMenuIndex);
            Animate(topMenu, AnimationDirection.Out);
            yield return new WaitForSeconds(waitTransistionTime);
            // The top after the wait, which another GoBack during it may have popped as well.
            var menuBeforeCurrent = navigationHistory[navigationHistory.Count - 1];
            Animate(menuBeforeCurrent, AnimationDirection.In);
        }
    }
    public void GoToMenu(GameObject targetMenu)
    {
        StartCoroutine(AnimateDelay(targetMenu));
    }

    IEnumerator AnimateDelay(GameObject targetMenu)
    {
        if (navigationHistory.Count > 0)
        {
            // Check if the menu they're trying to open isn't already open
            GameObject topMenu = navigationHistory[navigationHistory.Count - 1];
            // Asking for the menu already on top is a no-op, so it is not pushed twice.
            if (targetMenu == topMenu)
                yield break;

            // Close the top menu
            Animate(topMenu, AnimationDirection.Out);
        }

        // Add the new menu to navigation history
        navigationHistory.Add(targetMenu);

        yield return new WaitForSeconds(waitTransistionTime);

        // Open the new menu
        Animate(targetMenu, AnimationDirection.In);
    }

    void Animate(GameObject targetMenu, AnimationDirection direction)
    {
        if (targetMenu == null)
            return;
        targetMenu.SetActive(true);

        Canvas menuCanvas = targetMenu.GetComponent<Canvas>();
        if (menuCanvas != null)
        {
            menuCanvas.overrideSorting = true;
            // Sorting order is the stack size at call time. In GoToMenu the old menu is animated
            // before the push (N) and the new one after it (N+1), so the new menu draws above. In
            // GoBack both get the size after the pop; for example, a stack of 3 gives 2 to each.
            menuCanvas.sortingOrder = navigationHistory.Count;
        }
        Animator animator = targetMenu.GetComponent<Animator>();
        if (direction == AnimationDirection.In)

        {
            animator.SetTrigger("Open");
        }
        else
        {
            animator.SetTrigger("Closed");
        }
        
        // Only a closing menu lets its MenuHider deactivate it; opening clears the permission so
        // that a pending hide cannot switch it off. Each menu needs an Animator and a MenuHider.
        targetMenu.GetComponent<MenuHider>().hideAllowed = (direction == AnimationDirection.Out);
    }
}
