// Helpers for the scene builders: blank placeholder sprites and UI objects placed in screen pixels.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class Make
    {
        public static Sprite Sprite(int w, int h, float ppu = 100f, string name = "")
        {
            // Makes a blank w by h Texture2D with a centre pivot. Its world size is pixels divided
            // by ppu: a 512-pixel sprite spans 5.12 units at 100, or 512 units at 1.
            var sprite = UnityEngine.Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), ppu);
            sprite.name = name;
            return sprite;
        }

        // (x, y) are pixels from the parent's centre; without a parent, screen pixels.
        public static GameObject Ui(string name, Transform parent, float x, float y, float w, float h)
        {
            // Passing RectTransform to the constructor makes the transform a RectTransform from
            // the start, which GetComponent then returns.
            var go = new GameObject(name, typeof(RectTransform));
            var rect = go.GetComponent<RectTransform>();
            if (parent != null)
            {
                // worldPositionStays is false, so the localPosition set next is taken relative to
                // the parent unchanged.
                rect.SetParent(parent, false);
            }
            rect.localPosition = new Vector3(x, y, 0);
            // The default anchors meet at one point, so sizeDelta is the full width and height.
            rect.sizeDelta = new Vector2(w, h);
            return go;
        }

        public static Image Image(string name, Transform parent, float x, float y, float w, float h)
        {
            var image = Ui(name, parent, x, y, w, h).AddComponent<Image>();
            // The sprite matches the box in pixels; the int casts drop any fraction.
            image.sprite = Sprite((int)w, (int)h);
            return image;
        }

        public static Text Text(string name, Transform parent, float x, float y, string text)
        {
            // Every label gets the same 600 by 60 box, whatever its text.
            var label = Ui(name, parent, x, y, 600, 60).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Button Button(string name, Transform parent, float x, float y, float w, float h, UnityAction click, bool animated = false)
        {
            var go = Image(name, parent, x, y, w, h).gameObject;
            var button = go.AddComponent<Button>();
            // A null click leaves onClick empty, for callers that add their own listeners
            // afterwards.
            if (click != null)
            {
                button.onClick.AddListener(click);
            }
            if (animated)
            {
                go.AddComponent<Animator>();
                go.AddComponent<ButtonAnimator>();
            }
            return button;
        }

        // A full-screen menu canvas as MenuManager.Animate needs it.
        public static GameObject Menu(string name, bool hideWhenClosed)
        {
            var menu = Ui(name, null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            menu.AddComponent<Canvas>();
            // Every menu gets a hider and an animator, but only menus built with hideWhenClosed
            // register the Closed trigger that sets hide on the hider.
            var hider = menu.AddComponent<MenuHider>();
            var animator = menu.AddComponent<Animator>();
            if (hideWhenClosed)
            {
                animator.RegisterTrigger("Closed", () => hider.hide = true);
            }
            return menu;
        }

        // An inactive submenu with its close button (first runs before the close) and BackMenu.
        public static GameObject Submenu(string name, string title, string close = "Close", UnityAction first = null)
        {
            var menu = Menu(name, true);
            // Submenus start inactive, so their components stay asleep until the menu is shown.
            menu.SetActive(false);
            if (title != null)
            {
                Text(name + "Title", menu.transform, 0, 450, title);
            }
            // The close button sits at the top right. When first is null it has only
            // CloseButton.Clicked, and BackMenu's press points at this same button.
            var button = Button(close, menu.transform, 280, 560, 100, 100, first);
            button.onClick.AddListener(button.gameObject.AddComponent<CloseButton>().Clicked);
            menu.AddComponent<BackMenu>().press = button.gameObject;
            return menu;
        }

        // The overlay DarkeningManager fades in behind stacked menus.
        public static void Darkening()
        {
            var overlay = Ui("Darkening", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            // The overlay is full-screen, inactive and transparent black until DarkeningManager
            // uses it through darkeningObject.
            overlay.SetActive(false);
            var image = overlay.AddComponent<DarkeningImage>();
            image.color = new Color(0, 0, 0, 0);
            new GameObject("DarkeningManager").AddComponent<DarkeningManager>().darkeningObject = image;
        }
    }
}
