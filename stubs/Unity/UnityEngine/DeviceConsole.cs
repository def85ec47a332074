// Stand-in for the phone and its user: runs the device console's commands, one a frame from the attached input.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Attach feeds a background thread's input lines into a queue; Reset bumps generation, so an
    /// older reader stops adding lines and never marks the end. BeginFrame runs at most one line a
    /// frame, none until a wait's stopwatch deadline passes, and quits only when the queue is empty
    /// and the end was seen before that dequeue. A tap presses (enter, down) in the frame its
    /// command runs and releases (up, click, exit) when the next frame begins. Keys and pinch
    /// touches given by a command count for that same frame only. Unknown commands, objects,
    /// components or numbers print "error:"; other exceptions are logged.
    /// </summary>
    public static class DeviceConsole
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        private static readonly List<Touch> nextTouches = new List<Touch>();
        private static ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        private static volatile int generation;
        private static volatile bool inputEnded;
        private static bool attached;
        private static double waitUntil;
        private static GameObject tapped, tapNext;
        private static PointerEventData tapData;
        private static Vector2 panelPosition;

        /// <summary>
        /// Reads the input's lines on a background thread into the queue that BeginFrame takes from.
        /// </summary>
        internal static void Attach(TextReader input)
        {
            ConcurrentQueue<string> queue = lines;
            int attachedGeneration = generation;
            attached = true;
            inputEnded = false;
            Thread reader = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = input.ReadLine()) != null && attachedGeneration == generation)
                    {
                        queue.Enqueue(line);
                    }
                }
                catch (Exception)
                {
                }
                if (attachedGeneration == generation)
                {
                    inputEnded = true;
                }
            });
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>
        /// Start of a frame: last frame's keys and touches end, a tap from last frame is let go, the next
        /// queued command runs (unless a wait holds the queue), and keys, touches and a tap given since
        /// become this frame's. At the end of the input, with nothing left to do, the application quits.
        /// </summary>
        internal static void BeginFrame()
        {
            Input.keysDown.Clear();
            Input.touches.Clear();
            FinishTap();
            if (attached && clock.Elapsed.TotalSeconds >= waitUntil)
            {
                bool ended = inputEnded;
                string line;
                if (lines.TryDequeue(out line))
                {
                    Execute(line);
                }
                else if (ended)
                {
                    Application.Quit();
                }
            }
            if (tapNext != null)
            {
                Tap(tapNext);
                tapNext = null;
            }
            Input.keysDown.UnionWith(nextKeys);
            nextKeys.Clear();
            Input.touches.AddRange(nextTouches);
            nextTouches.Clear();
        }

        internal static void Reset()
        {
            generation++;
            lines = new ConcurrentQueue<string>();
            attached = false;
            inputEnded = false;
            waitUntil = 0;
            tapped = tapNext = null;
            tapData = null;
            panelPosition = new Vector2(0f, 0f);
            nextKeys.Clear();
            nextTouches.Clear();
            Input.keysDown.Clear();
            Input.touches.Clear();
        }

        public static void Execute(string line)
        {
            string text = line.Trim();
            if (text.Length == 0 || text.StartsWith("#"))
            {
                return;
            }
            Console.WriteLine("> " + text);
            int space = text.IndexOf(' ');
            string command = (space < 0 ? text : text.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? string.Empty : text.Substring(space + 1).Trim();
            string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Run(command, rest, args);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Run(string command, string rest, string[] args)
        {
            switch (command)
            {
                case "tap":
                    FinishTap();
                    tapNext = Find(rest);
                    break;
                case "type":
                    InputField field = Get<InputField>(Find(args.Length > 0 ? args[0] : string.Empty));
                    field.text = rest.Substring(args[0].Length).Trim();
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "slide":
                    float value = Number(args, Math.Max(1, args.Length - 1));
                    GameObject slider = Find(rest.Substring(0, rest.LastIndexOf(' ')).Trim());
                    Scrollbar bar = Get<Scrollbar>(slider);
                    PointerEventData data = Pointer(slider.transform.position);
                    ExecuteEvents.Execute(slider, data, ExecuteEvents.pointerDownHandler);
                    bar.value = value;
                    ExecuteEvents.Execute(slider, data, ExecuteEvents.pointerUpHandler);
                    break;
                case "touch":
                    Panel(ExecuteEvents.pointerDownHandler, args);
                    break;
                case "drag":
                    Panel(ExecuteEvents.dragHandler, args);
                    break;
                case "release":
                    Panel(ExecuteEvents.pointerUpHandler, null);
                    break;
                case "stick":
                    Vector3 offset = new Vector3(Number(args, 0), Number(args, 1), 0f);
                    Find("Knob").transform.localPosition = offset;
                    break;
                case "pinch":
                    Pinch(Number(args, 0));
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(rest, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                    {
                        throw new ArgumentException("unknown key " + rest);
                    }
                    nextKeys.Add(key);
                    break;
                case "pause":
                case "resume":
                    PlayerLoop.Broadcast("OnApplicationPause", command == "pause");
                    break;
                case "wait":
                    waitUntil = clock.Elapsed.TotalSeconds + Number(args, 0);
                    break;
                case "show":
                    if (rest.Length == 0)
                    {
                        ShowTexts();
                    }
                    else
                    {
                        ShowObject(Find(rest));
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    throw new ArgumentException("unknown command " + command);
            }
        }

        private static GameObject Find(string name)
        {
            GameObject found = name.Length == 0 ? null : GameObject.Find(name);
            if (found == null)
            {
                throw new ArgumentException("no active object " + name);
            }
            return found;
        }

        private static T Get<T>(GameObject target) where T : Component
        {
            T component = target.GetComponent<T>();
            if (component == null)
            {
                throw new ArgumentException(target.name + " has no " + typeof(T).Name);
            }
            return component;
        }

        private static float Number(string[] args, int index)
        {
            float value;
            if (index >= args.Length || !float.TryParse(args[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new ArgumentException("a number is missing");
            }
            return value;
        }

        private static PointerEventData Pointer(Vector2 position)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = position;
            return data;
        }

        private static void Tap(GameObject target)
        {
            tapData = Pointer(target.transform.position);
            ExecuteEvents.Execute(target, tapData, ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.Execute(target, tapData, ExecuteEvents.pointerDownHandler);
            tapped = target;
        }

        private static void FinishTap()
        {
            GameObject target = tapped;
            tapped = null;
            if (target == null)
            {
                return;
            }
            ExecuteEvents.Execute(target, tapData, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, tapData, ExecuteEvents.pointerClickHandler);
            ExecuteEvents.Execute(target, tapData, ExecuteEvents.pointerExitHandler);
        }

        private static void Panel<T>(ExecuteEvents.EventFunction<T> functor, string[] args) where T : IEventSystemHandler
        {
            GameObject panel = Find("JoystickPanel");
            if (args != null)
            {
                panelPosition = new Vector2(Number(args, 0), Number(args, 1));
            }
            ExecuteEvents.Execute(panel, Pointer(panelPosition), functor);
        }

        /// <summary>
        /// Two fingers about the screen's centre, moved apart by distance pixels during the next frame.
        /// </summary>
        private static void Pinch(float distance)
        {
            float before = 200f + Mathf.Max(0f, -distance);
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 half = new Vector2((before + distance) / 2f, 0f);
            Vector2 move = new Vector2(distance / 2f, 0f);
            nextTouches.Add(new Touch { position = centre - half, deltaPosition = -move });
            nextTouches.Add(new Touch { position = centre + half, deltaPosition = move });
        }

        private static bool Shown(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            return component.gameObject.activeInHierarchy && (behaviour == null || behaviour.enabled);
        }

        private static void ShowText(List<string> shown, Component component, string text)
        {
            if (Shown(component))
            {
                shown.Add(component.gameObject.name + ": " + (text ?? string.Empty).Replace("\r", string.Empty).Replace("\n", " | "));
            }
        }

        /// <summary>
        /// The top menu (the active sorting-override Canvas with the highest order), then every active text
        /// (a line repeated by several objects once, with its count).
        /// </summary>
        private static void ShowTexts()
        {
            Canvas top = null;
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
            {
                if (canvas.overrideSorting && Shown(canvas) && (top == null || canvas.sortingOrder >= top.sortingOrder))
                {
                    top = canvas;
                }
            }
            Console.WriteLine("menu: " + (top == null ? "none" : top.gameObject.name));
            List<string> shown = new List<string>();
            foreach (Text text in Object.FindObjectsOfType<Text>())
            {
                ShowText(shown, text, text.text);
            }
            foreach (InputField field in Object.FindObjectsOfType<InputField>())
            {
                ShowText(shown, field, field.text);
            }
            foreach (TextMesh mesh in Object.FindObjectsOfType<TextMesh>())
            {
                ShowText(shown, mesh, mesh.text);
            }
            foreach (tk2dTextMesh mesh in Object.FindObjectsOfType<tk2dTextMesh>())
            {
                ShowText(shown, mesh, mesh.text);
            }
            foreach (IGrouping<string, string> line in shown.GroupBy(line => line))
            {
                Console.WriteLine(line.Count() == 1 ? line.Key : line.Key + " (" + line.Count() + " times)");
            }
        }

        /// <summary>
        /// The object's state, then a line a component: its type, public fields and own public properties.
        /// </summary>
        private static void ShowObject(GameObject target)
        {
            Transform transform = target.transform;
            Console.WriteLine(target.name + ": active " + target.activeInHierarchy + ", position " + transform.position + ", scale " + transform.localScale);
            const BindingFlags own = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (Component component in target.GetComponents<Component>())
            {
                Type type = component.GetType();
                List<string> members = new List<string>();
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    members.Add(field.Name + "=" + Describe(() => field.GetValue(component)));
                }
                foreach (PropertyInfo property in type.GetProperties(own))
                {
                    if (property.CanRead && property.GetIndexParameters().Length == 0)
                    {
                        members.Add(property.Name + "=" + Describe(() => property.GetValue(component)));
                    }
                }
                Console.WriteLine("  " + type.Name + ": " + string.Join(", ", members));
            }
        }

        private static string Describe(Func<object> read)
        {
            object value;
            try
            {
                value = read();
            }
            catch (Exception e)
            {
                return "(" + (e.InnerException ?? e).GetType().Name + ")";
            }
            Object unityObject = value as Object;
            if ((object)unityObject != null)
            {
                return unityObject == null ? "null" : unityObject.name;
            }
            ICollection collection = value as ICollection;
            if (collection != null)
            {
                return "[" + collection.Count + "]";
            }
            return value == null ? "null" : value.ToString().Replace("\n", " | ");
        }
    }
}
