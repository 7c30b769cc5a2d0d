// Stand-in for Unity's prefab assets: builds an object tree from Assets/Prefabs/<Name>.xml.
// One element per object; `components` names its components, `tag` and `active="false"` set those,
// and any other attribute sets that field or property on the first component that has it.
// Then fields of object type still empty are bound to the first descendant of the same name.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Video;

namespace QFramework
{
    static class Prefab
    {
        static readonly Type[] types = typeof(Component).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t)).ToArray();

        internal static GameObject Load(string name, Transform parent)
        {
            var root = Build(XElement.Load(Path.Combine(Application.dataPath, "Prefabs", name + ".xml")), parent);
            foreach (var go in root.Tree())
                Bind(go);
            // The root is switched on even if its element says active="false", whereas Unity
            // instantiates a prefab root in its saved active state.
            root.SetActive(true);
            return root;
        }

        // The tree is built inactive, so that nothing wakes before its fields are set.
        static GameObject Build(XElement element, Transform parent)
        {
            var go = new GameObject(element.Name.LocalName) { activeSelf = false };
            go.transform.SetParent(parent, false);
            foreach (var typeName in ((string)element.Attribute("components") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                go.AddComponent(types.FirstOrDefault(t => t.Name == typeName) ?? throw new InvalidDataException("Unknown component " + typeName));
            foreach (var attribute in element.Attributes())
            {
                var key = attribute.Name.LocalName;
                if (key == "tag")
                    go.tag = attribute.Value;
                else if (key != "components" && key != "active")
                    Set(go, key, attribute.Value);
            }
            foreach (var child in element.Elements())
                Build(child, go.transform);
            go.activeSelf = (string)element.Attribute("active") != "false";
            return go;
        }

        static void Set(GameObject go, string name, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var c in go.components)
            {
                var field = c.GetType().GetField(name, flags);
                var property = c.GetType().GetProperty(name, flags);
                if (field != null)
                    field.SetValue(c, Parse(field.FieldType, value));
                else if (property != null)
                    property.SetValue(c, Parse(property.PropertyType, value));
                else
                    continue;
                return;
            }
            throw new InvalidDataException($"{go.name} has no {name}");
        }

        static object Parse(Type type, string value)
        {
            var culture = CultureInfo.InvariantCulture;
            if (type == typeof(Sprite))
            {
                var texture = new Texture2D(0, 0);
                texture.LoadImage(File.ReadAllBytes(Path.Combine(Application.dataPath, value)));
                return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(AudioClip))
                return new AudioClip { name = value };
            if (type == typeof(VideoClip))
                return new VideoClip { name = value, length = double.Parse(value, culture) };
            if (type == typeof(Vector2))
            {
                var xy = value.Split(',').Select(v => float.Parse(v, culture)).ToArray();
                return new Vector2(xy[0], xy[1]);
            }
            return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, culture);
        }

        // Public or [SerializeField] fields of an object type, still empty, take the first descendant of their name.
        static void Bind(GameObject go)
        {
            foreach (var c in go.components)
            {
                foreach (var field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool objectType = field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType);
                    if (!objectType || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || (UnityEngine.Object)field.GetValue(c))
                        continue;
                    var match = go.Tree().Skip(1).FirstOrDefault(g => g.name == field.Name);
                    if (match != null)
                        field.SetValue(c, field.FieldType == typeof(GameObject) ? match : match.GetComponent(field.FieldType));
                }
            }
        }
    }
}
