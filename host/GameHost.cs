using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Registers the scene and prefab builders, loads the first scene, steps frames at a fixed time step
    /// and carries out the commands (wait, click, toggle, drag, touch, move, release, key, screen, quit).
    /// </summary>
    public class GameHost
    {
        public const float FrameTime = 1f / 30f;
        public const string FirstScene = "MainMenu";

        readonly string m_dataDir;
        readonly TextWriter m_out;

        public GameHost(string dataDir, TextWriter output)
        {
            m_dataDir = dataDir;
            m_out = output;
        }

        public void Start()
        {
            Directory.CreateDirectory(m_dataDir);
            string baseDir = AppContext.BaseDirectory;
            Engine.Reset();
            Engine.SetPaths(m_dataDir, Path.Combine(baseDir, "StreamingAssets"), Path.Combine(baseDir, "Resources"));
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(FirstScene);
            Engine.Step(FrameTime);
        }

        public void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Engine.Step(FrameTime);
            }
        }

        public void Quit()
        {
            Engine.Quit();
        }

        /// <summary>Carries out one command; false once the game should stop.</summary>
        public bool Run(string line)
        {
            string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0)
            {
                return true;
            }
            string rest = string.Join(" ", a.Skip(1));
            switch (a[0])
            {
                case "quit":
                    return false;
                case "wait":
                    Wait(F(a[1]));
                    break;
                case "screen":
                    m_out.Write(ScreenPrinter.Print());
                    break;
                case "click":
                case "toggle":
                    Click(rest);
                    break;
                case "drag":
                    Drag(string.Join(" ", a.Skip(1).Take(a.Length - 3)), F(a[a.Length - 2]), F(a[a.Length - 1]));
                    break;
                case "touch":
                case "move":
                    Input.SetPointer(new Vector2(F(a[1]), F(a[2])), true);
                    Engine.Step(FrameTime);
                    break;
                case "release":
                    Input.SetPointer(Input.mousePosition, false);
                    Engine.Step(FrameTime);
                    break;
                case "key":
                    Input.SetKeyDown(rest == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    Engine.Step(FrameTime);
                    break;
                default:
                    m_out.WriteLine("unknown command: " + line);
                    break;
            }
            return true;
        }

        static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        void Click(string name)
        {
            GameObject go = ScreenPrinter.FindTarget<IPointerClickHandler>(name, out Vector2 at);
            if (go == null)
            {
                m_out.WriteLine("nothing to click: " + name);
                return;
            }
            var data = NewPointer(go, at);
            data.clickCount = 1;
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
            Engine.Step(FrameTime);
        }

        // The event camera is the one the object is seen through: its canvas's, or the main camera for an object of the world.
        static PointerEventData NewPointer(GameObject go, Vector2 at)
        {
            var data = new PointerEventData(EventSystem.current) { position = at };
            data.pressPosition = data.position;
            Canvas canvas = GameUtil.GetRootCanvas(go.transform as RectTransform);
            data.enterEventCamera = data.pressEventCamera = canvas != null ? canvas.worldCamera : Camera.main;
            return data;
        }

        void Drag(string name, float dx, float dy)
        {
            GameObject go = ScreenPrinter.FindTarget<IDragHandler>(name, out Vector2 at);
            if (go == null)
            {
                m_out.WriteLine("nothing to drag: " + name);
                return;
            }
            const int steps = 10;
            var data = NewPointer(go, at);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
            data.dragging = true;
            var delta = new Vector2(dx / steps, dy / steps);
            for (int i = 0; i < steps; i++)
            {
                data.delta = delta;
                data.position += delta;
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dragHandler);
                Engine.Step(FrameTime);
            }
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.endDragHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            data.dragging = false;
            Engine.Step(FrameTime);
        }
    }
}
