// Stand-in for the Unity editor (not Unity's code): loads the files under Assets/RawResources.
// .json gives a TextAsset, .prefab a GameObject tree (JSON, one node per object, see README),
// .spriteatlas a SpriteAtlas of blank sprites, audio a blank clip. A missing file gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        static string mRoot;

        /// <summary>The project folder: the first folder up from here that holds Assets/RawResources.</summary>
        public static string ProjectRoot
        {
            get
            {
                if (mRoot != null) return mRoot;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                        if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "RawResources")))
                            return mRoot = dir.FullName;
                return mRoot = Directory.GetCurrentDirectory();
            }
            set => mRoot = value;
        }

        /// <summary>
        /// The type argument is ignored, so the file's extension alone decides what comes back.
        /// Each call builds a new object, so two loads of one path give different instances. Unity
        /// instead returns the one loaded asset of the asked type at that path.
        /// </summary>
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            var file = Path.Combine(ProjectRoot, assetPath);
            if (!File.Exists(file)) return null;
            var name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json":
                case ".txt":
                    return new TextAsset(File.ReadAllText(file)) { name = name };
                case ".prefab":
                    using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                        return PrefabReader.Read(doc.RootElement);
                case ".spriteatlas":
                    return new UnityEngine.U2D.SpriteAtlas { name = name };
                case ".mp3":
                case ".wav":
                case ".ogg":
                    return new AudioClip { name = name };
            }
            return null;
        }
    }

    static class PrefabReader
    {
        public static GameObject Read(JsonElement root)
        {
            var links = new List<Action<GameObject>>();
            var go = Node(root, null, links);
            foreach (var link in links) link(go);
            return go;
        }

        static GameObject Node(JsonElement node, Transform parent, List<Action<GameObject>> links)
        {
            var go = new GameObject(node.GetProperty("name").GetString(), new RectTransform(), true);
            if (node.TryGetProperty("active", out var active)) go.SetActive(active.GetBoolean());
            if (parent != null) go.transform.SetParent(parent, false);
            if (node.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var typeName = c.GetProperty("type").GetString();
                    var type = FindType(typeName) ?? throw new InvalidDataException("prefab: unknown component type " + typeName);
                    var comp = type == typeof(RectTransform) || type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    foreach (var p in c.EnumerateObject())
                        if (p.Name != "type") Set(comp, p.Name, p.Value, links);
                }
            if (node.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Node(child, go.transform, links);
            return go;
        }

        static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name);
                if (t != null) return t;
            }
            return null;
        }

        static void Set(object target, string member, JsonElement value, List<Action<GameObject>> links)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var prop = type.GetProperty(member, flags | BindingFlags.DeclaredOnly);
                if (prop != null && prop.CanWrite)
                {
                    Assign(prop.PropertyType, value, links, v => prop.SetValue(target, v));
                    return;
                }
                var field = type.GetField(member, flags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    Assign(field.FieldType, value, links, v => field.SetValue(target, v));
                    return;
                }
            }
            throw new InvalidDataException($"prefab: {target.GetType().Name} has no member {member}");
        }

        /// <summary>A component or GameObject value names a node of the same prefab.</summary>
        static void Assign(Type type, JsonElement value, List<Action<GameObject>> links, Action<object> set)
        {
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                var nodeName = value.GetString();
                links.Add(root =>
                {
                    var node = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == nodeName)
                        ?? throw new InvalidDataException("prefab: no node " + nodeName);
                    set(type == typeof(GameObject) ? node.gameObject : typeof(Transform).IsAssignableFrom(type) ? node : node.gameObject.GetComponent(type));
                });
                return;
            }
            set(Convert(type, value));
        }

        static object Convert(Type type, JsonElement value)
        {
            if (type == typeof(string)) return value.ValueKind == JsonValueKind.Null ? null : value.ToString();
            if (type == typeof(Sprite)) return new Sprite { name = value.GetString() };
            if (type.IsEnum) return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt32());
            if (type == typeof(Vector2)) return new Vector2(value[0].GetSingle(), value[1].GetSingle());
            if (type == typeof(Vector3)) return new Vector3(value[0].GetSingle(), value[1].GetSingle(), value[2].GetSingle());
            if (type == typeof(Color)) return new Color(value[0].GetSingle(), value[1].GetSingle(), value[2].GetSingle(), value.GetArrayLength() > 3 ? value[3].GetSingle() : 1);
            if (type.IsArray)
            {
                var items = value.EnumerateArray().Select(v => Convert(type.GetElementType(), v)).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var v in value.EnumerateArray()) list.Add(Convert(type.GetGenericArguments()[0], v));
                return list;
            }
            return JsonSerializer.Deserialize(value.GetRawText(), type);
        }
    }
}
