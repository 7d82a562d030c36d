using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolneDex.Bubble;
using SolneDex.Bubble.LevelSceneNS;
using SolneDex.Bubble.LevelSceneNS.Map;
using SolneDex.Bubble.Play;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Prints what a player would see: the loaded scenes, then every active object that shows a text, a button or
    /// a toggle, in drawing order, indented by depth.
    /// </summary>
    public static class ScreenPrinter
    {
        public static string Print()
        {
            var sb = new StringBuilder();
            var scenes = new List<string>();
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            {
                scenes.Add(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
            }
            sb.AppendLine("== scenes: " + string.Join(", ", scenes));
            foreach (GameObject root in Engine.RootObjects())
            {
                Walk(root.transform, 0, sb);
            }
            if (GamePlayScene.Instance != null)
            {
                PrintGame(sb);
            }
            sb.AppendLine("==");
            return sb.ToString();
        }

        /// <summary>
        /// The board row by row (column, type unless regular, colour, screen x; the row's screen y), the ammo with the
        /// slots' screen positions, the shots left, the falling bubbles and, while aiming, where the guide ends.
        /// </summary>
        static void PrintGame(StringBuilder sb)
        {
            Camera camera = GamePlayScene.Instance.mainCamera;
            string Px(Vector3 world)
            {
                Vector3 p = camera.WorldToScreenPoint(world);
                return "(" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y) + ")";
            }
            string Name(BubbleEntity b)
            {
                string type = b.m_bubbleType == BubbleType.Type.RegularBubble ? "" : b.m_bubbleType.ToString().Replace("Bubble", "") + " ";
                return (type + (b.m_bubbleColor == BubbleColor.Color.None ? "" : b.m_bubbleColor.ToString()) + (b.HasAttr(BubbleAttrFlagType.Tint) ? " tint" : "")).Trim();
            }
            GameLevel level = CachedMonoBehavior<GameLevel>.Instance;
            sb.AppendLine("board:");
            Vector3 At(BubbleEntity b)
            {
                return camera.WorldToScreenPoint(level.CubicToWorldPosition(GameUtil.OffsetPointToHexPoint(b.m_gridSpace.m_offsetPoint)));
            }
            foreach (var row in level.m_bubbleLists.Where(b => b.m_gridSpace != null)
                .GroupBy(b => b.m_gridSpace.m_offsetPoint.y).OrderByDescending(g => g.Key))
            {
                var cells = row.OrderBy(b => b.m_gridSpace.m_offsetPoint.x)
                    .Select(b => b.m_gridSpace.m_offsetPoint.x + " " + Name(b) + " @" + Mathf.RoundToInt(At(b).x) + (b.IsAttachedAndVisible ? "" : " hidden"));
                float y = At(row.First()).y;
                sb.AppendLine("  row " + row.Key + " y " + Mathf.RoundToInt(y) + ": " + string.Join(", ", cells));
            }
            BubbleShooterManager shooter = GamePlayScene.Instance.bubbleShooter;
            var slots = shooter.GetComponentsInChildren<BaseAmmoSlot>().OrderBy(s => s.m_order)
                .Select(s => (s.m_bubble != null ? Name(s.m_bubble) : "empty") + " at " + Px(s.m_position));
            sb.AppendLine("ammo: " + string.Join(", next ", slots) + "; shots left " + shooter.GetBubbleQueueCount());
            int falling = level.m_bubbleLists.Count(b => b.m_isDropping) + Object.FindObjectsOfType(typeof(BubbleGraphic)).Cast<BubbleGraphic>()
                .Count(g => g.m_bubbleEntity != null && g.m_bubbleEntity.m_isDropping && !g.m_bubbleEntity.m_isAttachedToGrid);
            if (falling > 0)
            {
                sb.AppendLine("falling: " + falling);
            }
            BaseBubbleTurret turret = shooter.m_bubbleTurret;
            var guide = CachedMonoBehavior<ShooterIndicator>.Instance.keyPoint;
            if (turret.m_isDraging && turret.m_isValidDrag && guide.Count > 1)
            {
                Vector2 end = guide[guide.Count - 1];
                Vector2Int cell = GameUtil.HexPointToOffsetPoint(level.WorldPositionToCubic(end));
                sb.AppendLine("aim: turret at " + Mathf.RoundToInt(turret.m_shooterAngle) + " degrees, guide " + string.Join(" -> ", guide.Select(p => Px(p)))
                    + ", ends near cell " + cell.x + "," + cell.y);
            }
        }

        static void Walk(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            string line = Describe(t.gameObject);
            if (line != null)
            {
                sb.Append(' ', depth * 2).AppendLine(line);
                depth++;
                if (t.GetComponent<Button>() != null || t.GetComponent<SolneDex.UI.InOut.UIButton>() != null || t.GetComponent<UIMapLevelItem>() != null)
                {
                    return;
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Walk(t.GetChild(i), depth, sb);
            }
        }

        static string Describe(GameObject go)
        {
            var button = go.GetComponent<Button>();
            if (go.GetComponent<SolneDex.UI.InOut.UIButton>() != null)
            {
                return "button " + go.name + (Label(go) != go.name ? " \"" + Label(go) + "\"" : "");
            }
            if (button != null && button.enabled)
            {
                string label = Label(go);
                var flash = go.GetComponent<Animation>();
                return "button " + go.name + (label != null && label != go.name ? " \"" + label + "\"" : "") + (button.interactable ? "" : " (disabled)")
                    + (flash != null && flash.isPlaying ? " (flashing)" : "");
            }
            var marker = go.GetComponent<UIMapLevelItem>();
            if (marker != null)
            {
                bool locked = marker.m_spriteRenderer.sprite == marker.m_spriteLocked;
                int stars = marker.m_starContainer.activeSelf ? marker.m_starContainer.GetComponentsInChildren<SpriteRenderer>(false).Length : 0;
                return "marker " + go.transform.parent.name + (locked ? " locked" : " unlocked") + (stars > 0 ? " stars " + stars : "");
            }
            var character = go.GetComponent<MapCharacter>();
            if (character != null)
            {
                MapLevelItem at = Object.FindObjectsOfType(typeof(MapLevelItem), true).Cast<MapLevelItem>().OrderBy(l => (l.transform.position - character.m_uiCharacter.transform.position).sqrMagnitude).FirstOrDefault();
                return "character at Level" + (at != null ? at.m_levelName.ToString() : "?") + (character.m_isMoving ? " (walking)" : "");
            }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                return "toggle " + go.name + " " + (toggle.isOn ? "on" : "off");
            }
            string text = OwnText(go);
            if (!string.IsNullOrEmpty(text))
            {
                return "text " + go.name + ": " + text.Replace("\n", " ");
            }
            return null;
        }

        static string OwnText(GameObject go)
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                return text.text;
            }
            var tmp = go.GetComponent<TMP_Text>();
            if (tmp != null && tmp.enabled)
            {
                return tmp.text;
            }
            return null;
        }

        static string Label(GameObject go)
        {
            foreach (Transform c in go.GetComponentsInChildren<Transform>(false))
            {
                string text = OwnText(c.gameObject);
                if (!string.IsNullOrEmpty(text))
                {
                    return text.Replace("\n", " ");
                }
            }
            return null;
        }

        /// <summary>
        /// The last active object (the one drawn on top) named so, or whose parent is, or showing that text, whose
        /// event goes to a T handler on it or above it, with the screen point where a tap reaches that handler.
        /// </summary>
        public static GameObject FindTarget<T>(string name, out Vector2 at) where T : class, IEventSystemHandler
        {
            GameObject found = null;
            at = Vector2.zero;
            foreach (GameObject root in Engine.RootObjects())
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
                {
                    Vector2? tap;
                    if ((t.name == name || t.parent?.name == name || OwnText(t.gameObject) == name) && ExecuteEvents.GetEventHandler<T>(t.gameObject) != null
                        && (tap = TapPoint<T>(t.gameObject)) != null)
                    {
                        found = t.gameObject;
                        at = tap.Value;
                    }
                }
            }
            return found;
        }

        static readonly float[] s_tapGrid = { 0.5f, 0.1f, 0.3f, 0.7f, 0.9f };

        /// <summary>
        /// Where a tap reaches the object's T handler: the centre of its rect or, where that is covered, the first point
        /// of a grid over the rect where the UI graphic on top leads to that handler; an object of the world at its place
        /// when no UI graphic is there. Null when no tap reaches it.
        /// </summary>
        static Vector2? TapPoint<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var hits = new List<RaycastResult>();
            bool ui = GameUtil.GetRootCanvas(go.transform as RectTransform) != null;
            foreach (float fx in s_tapGrid)
            {
                foreach (float fy in s_tapGrid)
                {
                    Vector2 p = ScreenPos(go, fx, fy);
                    EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = p }, hits);
                    if (hits.Count == 0 ? !ui : ExecuteEvents.GetEventHandler<T>(hits[0].gameObject) == ExecuteEvents.GetEventHandler<T>(go))
                    {
                        return p;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A point of the object's rect on the screen (fx, fy from its left and bottom edges; the centre by default),
        /// through its canvas's camera (a canvas without one is over the screen), or the object's place through the main
        /// camera when it is not on a canvas.
        /// </summary>
        static Vector2 ScreenPos(GameObject go, float fx = 0.5f, float fy = 0.5f)
        {
            var rt = go.transform as RectTransform;
            Canvas canvas = GameUtil.GetRootCanvas(rt);
            if (canvas == null)
            {
                return Camera.main.WorldToScreenPoint(go.transform.position);
            }
            Rect r = rt.rect;
            Vector3 p = rt.TransformPoint(new Vector2(r.x + r.width * fx, r.y + r.height * fy));
            return canvas.worldCamera != null ? canvas.worldCamera.WorldToScreenPoint(p) : p;
        }
    }
}
