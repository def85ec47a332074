/*
 * Gives global access to the in-game controls. ReloadSettings reads use_joystick and
 * right_side_joystick from PlayerPrefs and shows the matching set. With the joystick on, the
 * joystick appears on the chosen side and only the attack button on the other side stays visible.
 * With it off, both attack buttons show and neither joystick does. ReloadSettings needs to run
 * again after those preferences change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementLinks : MonoBehaviour {

    public static ElementLinks instance;
    public Image joystickTargetImage;
    public RectTransform buttonAttackLeft;
    public RectTransform buttonAttackRight;
    public RectTransform joystickLeft;
    public RectTransform joystickRight;
    public RectTransform joystickScrollRect;

    void Awake()
    {
        instance = this;
    }

    void Start () {
        ReloadSettings();
    }

    public void ReloadSettings()
    {
        bool useJoystick = PlayerPrefs.GetInt("use_joystick", 0) == 1;
        bool rightSideJoystick = PlayerPrefs.GetInt("right_side_joystick", 0) == 1;

        if (useJoystick)
        {
            if (rightSideJoystick)
            {
                buttonAttackLeft.gameObject.SetActive(true);
                buttonAttackRight.gameObject.SetActive(false);
                joystickLeft.gameObject.SetActive(false);
                joystickRight.gameObject.SetActive(true);
                // Points joystickScrollRect at the RectTransform of the first Button under the
                // active joystick, so other code reading that field sees the current side.
                var joystickAnchor = joystickRight.GetComponentInChildren<Button>();
                joystickScrollRect = joystickAnchor.GetComponent<RectTransform>();
            }
            else
            {
                buttonAttackLeft.gameObject.SetActive(false);
                buttonAttackRight.gameObject.SetActive(true);
                joystickLeft.gameObject.SetActive(true);
                joystickRight.gameObject.SetActive(false);
                var joystickAnchor = joystickLeft.GetComponentInChildren<Button>();
                joystickScrollRect = joystickAnchor.GetComponent<RectTransform>();
            }
        }
        else
        {
            // This branch leaves joystickScrollRect as it was.
            buttonAttackLeft.gameObject.SetActive(true);
            buttonAttackRight.gameObject.SetActive(true);
            joystickLeft.gameObject.SetActive(false);
            joystickRight.gameObject.SetActive(false);
        }
    }
}
