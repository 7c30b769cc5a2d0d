// Stand-in for the Unity player: runs frames, delivers the mouse, and draws the scene as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        const string Help = "commands: click P | drag P ONTO (- for nothing) | hover P | leave P | wait S | show [P] | help | quit";

        public static void Frame()
        {
            foreach (var b in GameObject.All().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).ToList())
            {
                if (!b || !b.enabled || !b.gameObject.activeInHierarchy)
                    continue;
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
                b.Send("Update");
            }
            foreach (var c in Coroutine.running.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy || !c.Step())
                    Coroutine.running.Remove(c);
            }
            Time.time += Time.deltaTime;
            Input.pressed = Input.released = false;
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
                Frame();
        }

        // Destroys every object, so that a test starts from an empty scene.
        public static void Clear()
        {
            Transform.roots.ToList().ForEach(t => Object.Destroy(t.gameObject));
            Coroutine.running.Clear();
        }

        // Names joined by "/": the first among all active objects, then among active children; a number picks the N-th.
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            var found = GameObject.Find(names[0]);
            foreach (var name in names.Skip(1))
            {
                if (!found)
                    return null;
                var children = found.transform.children.Where(t => t.gameObject.activeSelf).ToList();
                found = int.TryParse(name, out int n) ? children.ElementAtOrDefault(n)?.gameObject : children.FirstOrDefault(t => t.name == name)?.gameObject;
            }
            return found;
        }

        public static void Click(string path)
        {
            var target = Need(path);
            Input.pressed = true;
            Frame();
            Input.released = true;
            // The nearest Button at or above the object is pressed directly: no raycast is made,
            // so an object on top does not block the click, and interactable is not checked.
            Nearest<Button>(target)?.onClick.Invoke();
            Frame();
        }

        public static void Drag(string path, string onto)
        {
            var item = Need(path);
            var drop = onto == "-" ? null : Need(onto);
            var data = new PointerEventData { position = Position(drop ? drop : item) };
            Input.pressed = true;
            Frame();
            // Begin-drag and drag come at once, with no pointer-down and no drag threshold, unlike
            // Unity's event system.
            Nearest<IBeginDragHandler>(item)?.OnBeginDrag(data);
            Nearest<IDragHandler>(item)?.OnDrag(data);
            Input.released = true;
            Frame();
            int depth = 0;
            for (var t = drop ? drop.transform.parent : null; t; t = t.parent)
                depth++;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = drop, depth = depth };
            // Only the dragged object's handlers are called; no OnDrop reaches the object dropped
            // onto, as Unity's event system would send.
            Nearest<IEndDragHandler>(item)?.OnEndDrag(data);
        }

        public static void Hover(string path) => Nearest<IPointerEnterHandler>(Need(path))?.OnPointerEnter(new PointerEventData());
        public static void Leave(string path) => Nearest<IPointerExitHandler>(Need(path))?.OnPointerExit(new PointerEventData());

        // One line per active object, indented two spaces a level.
        public static string Screen(string path = null)
        {
            var text = new StringBuilder();
            foreach (var root in path == null ? Transform.roots.ToList() : new List<Transform> { Need(path).transform })
                Draw(root, 0, text);
            return text.ToString();
        }

        public static void Run(TextReader input)
        {
            bool quit = false;
            Action onQuit = () =>
            {
                Console.WriteLine("Application quit");
                quit = true;
            };
            Application.quitting += onQuit;
            Frame();
            Console.WriteLine(Help);
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                var missing = words.Skip(1).Take(words[0] == "wait" ? 0 : 2).FirstOrDefault(p => p != "-" && !Find(p));
                if (missing != null)
                {
                    Console.WriteLine("Nothing is at " + missing);
                    continue;
                }
                switch (words[0])
                {
                    case "click" when words.Length == 2: Click(words[1]); break;
                    case "drag" when words.Length == 3: Drag(words[1], words[2]); break;
                    case "hover" when words.Length == 2: Hover(words[1]); break;
                    case "leave" when words.Length == 2: Leave(words[1]); break;
                    case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s): Wait(s); break;
                    case "show": Console.Write(Screen(words.ElementAtOrDefault(1))); break;
                    case "quit": Application.Quit(); continue;
                    default: Console.WriteLine(Help); continue;
                }
                Frame();
            }
            Application.quitting -= onQuit;
        }

        static GameObject Need(string path) => Find(path) ?? throw new ArgumentException("Nothing is at " + path);

        static T Nearest<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return null;
        }

        static Vector2 Position(GameObject go) => new Vector2(go.transform.position.x, go.transform.position.y);

        static void Draw(Transform t, int level, StringBuilder text)
        {
            var go = t.gameObject;
            if (!go.activeSelf || go.hideFlags != HideFlags.None)
                return;
            text.Append(' ', level * 2).Append(go.name);
            if (go.tag != "Untagged")
                text.Append(" (").Append(go.tag).Append(')');
            var at = ((RectTransform)t).anchoredPosition;
            if (at.x != 0 || at.y != 0)
                text.Append(" at ").Append(Number(at.x)).Append(',').Append(Number(at.y));
            var s = t.localScale;
            if (s.x != 1 || s.y != 1 || s.z != 1)
                text.Append(" scale ").Append(s.x == s.y ? Number(s.x) : Number(s.x) + "," + Number(s.y));
            var image = go.GetComponent<Image>();
            if (image)
            {
                if (image.sprite)
                {
                    var r = image.sprite.rect;
                    var tex = image.sprite.texture;
                    var c = tex.pixels.Length == 0 ? new Color32() : tex.pixels[Math.Min((int)(r.y + r.height / 2), tex.height - 1) * tex.width + Math.Min((int)(r.x + r.width / 2), tex.width - 1)];
                    text.Append($" image #{c.r:X2}{c.g:X2}{c.b:X2} {Number(r.width)}x{Number(r.height)}");
                }
                else
                    text.Append(" image none");
                var k = image.color;
                if (k.r != 1 || k.g != 1 || k.b != 1 || k.a != 1)
                    text.Append($" tint #{Byte(k.r):X2}{Byte(k.g):X2}{Byte(k.b):X2}");
                if (!image.enabled)
                    text.Append(" hidden");
            }
            text.AppendLine();
            foreach (var child in t.children.ToList())
                Draw(child, level + 1, text);
        }

        static string Number(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
        static int Byte(float f) => (int)Math.Round(f * 255);
    }
}
