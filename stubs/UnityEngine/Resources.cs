// Stand-in for the Unity engine (UnityEngine): Resources. Assets are what the host registered by name
// (EngineHost.CreatePrefab / RegisterResource); missing art of a loaded type is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A text file of a Resources folder.</summary>
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        internal static void Register(string name, Object asset)
        {
            if (!assets.TryGetValue(name, out var list)) assets[name] = list = new List<Object>();
            list.Insert(0, asset);
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var list) ? list[0] : null;

        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out var list))
                foreach (var o in list) if (o is T t) return t;
            Type type = typeof(T);
            if (type == typeof(Object) || type.IsAbstract || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
            // Art that the project lacks: a blank object of that type with that name, kept for later loads.
            var placeholder = (T)Activator.CreateInstance(type, true);
            placeholder.name = path;
            Register(path, placeholder);
            return placeholder;
        }
    }
}
