// Stand-in for the Unity engine (UnityEngine.Resources and the copying behind Object.Instantiate).
// Assets are read from the folder Resources/ beside the running program: a prefab is a JSON
// description (.prefab), an audio clip a WAV file whose header gives its length (.wav), a material
// (.mat) or mesh (.mesh) a blank placeholder. A loaded prefab is an asset: not in the scene, no
// Awake. Instantiate copies the hierarchy, the public and [SerializeField] fields of scripts (object
// references inside the copied hierarchy point at the copies) and the state of built-in components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        private static readonly Dictionary<string, Type> ComponentTypes = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        private static Object Load(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            }
            foreach (string extension in new[] { ".prefab", ".wav", ".mat", ".mesh" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (!File.Exists(file))
                {
                    continue;
                }
                lock (Cache)
                {
                    if (!Cache.TryGetValue(file, out Object asset) || asset == null)
                    {
                        asset = Read(file, extension, Path.GetFileName(path));
                        Cache[file] = asset;
                    }
                    if (type.IsInstanceOfType(asset))
                    {
                        return asset;
                    }
                }
            }
            return null;
        }

        private static Object Read(string file, string extension, string name)
        {
            switch (extension)
            {
                case ".prefab":
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        EngineHost.BuildingAsset = true;
                        try
                        {
                            return BuildPrefab(name, doc.RootElement);
                        }
                        finally
                        {
                            EngineHost.BuildingAsset = false;
                        }
                    }
                case ".wav":
                    return ReadWav(file, name);
                case ".mat":
                    return new Material { name = name };
                default:
                    return new Mesh { name = name };
            }
        }

        private static AudioClip ReadWav(string file, string name)
        {
            byte[] bytes = File.ReadAllBytes(file);
            int channels = 1, frequency = 44100, bits = 16, dataSize = 0;
            for (int i = 12; i + 8 <= bytes.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, i, 4);
                int size = BitConverter.ToInt32(bytes, i + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(bytes, i + 10);
                    frequency = BitConverter.ToInt32(bytes, i + 12);
                    bits = BitConverter.ToInt16(bytes, i + 22);
                }
                else if (id == "data")
                {
                    dataSize = size;
                    break;
                }
                i += 8 + size + (size & 1);
            }
            int samples = dataSize / Math.Max(1, channels * bits / 8);
            return new AudioClip(name, samples, frequency);
        }

        private static GameObject BuildPrefab(string name, JsonElement description)
        {
            var go = new GameObject(description.TryGetProperty("name", out JsonElement n) ? n.GetString() : name);
            if (description.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    string typeName = entry.ValueKind == JsonValueKind.String ? entry.GetString() : entry.GetProperty("type").GetString();
                    Type type = FindComponentType(typeName);
                    Component component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    if (entry.ValueKind == JsonValueKind.Object)
                    {
                        foreach (JsonProperty member in entry.EnumerateObject())
                        {
                            if (member.Name != "type")
                            {
                                SetMember(component, member.Name, member.Value);
                            }
                        }
                    }
                }
            }
            if (description.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    BuildPrefab("GameObject", child).transform.parent = go.transform;
                }
            }
            if (description.TryGetProperty("layer", out JsonElement layer))
            {
                go.layer = layer.GetInt32();
            }
            if (description.TryGetProperty("active", out JsonElement active))
            {
                go.SetActive(active.GetBoolean());
            }
            return go;
        }

        private static Type FindComponentType(string typeName)
        {
            lock (ComponentTypes)
            {
                if (!ComponentTypes.TryGetValue(typeName, out Type found))
                {
                    found = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a =>
                        {
                            try { return a.GetTypes(); }
                            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
                        })
                        .FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.Name == typeName || t.FullName == typeName))
                        ?? throw new InvalidOperationException("No component type named " + typeName);
                    ComponentTypes[typeName] = found;
                }
                return found;
            }
        }

        /// <summary>
        /// Sets a field or property by name, or through a module ("emission.rateOverTime"), from a
        /// JSON value: a number, bool, string (an enum value or the path of an asset), or an array
        /// for a Vector3 or Color.
        /// </summary>
        private static void SetMember(object target, string path, JsonElement value)
        {
            int dot = path.IndexOf('.');
            if (dot > 0)
            {
                MemberInfo module = FindMember(target.GetType(), path.Substring(0, dot));
                object moduleValue = module is PropertyInfo mp ? mp.GetValue(target) : ((FieldInfo)module).GetValue(target);
                SetMember(moduleValue, path.Substring(dot + 1), value);
                return;
            }
            MemberInfo member = FindMember(target.GetType(), path);
            Type memberType = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
            object converted = Convert(value, memberType);
            if (member is PropertyInfo property)
            {
                property.SetValue(target, converted);
            }
            else
            {
                ((FieldInfo)member).SetValue(target, converted);
            }
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null; t = t.BaseType)
            {
                MemberInfo m = (MemberInfo)t.GetProperty(name, flags | BindingFlags.DeclaredOnly) ?? t.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (m != null)
                {
                    return m;
                }
            }
            throw new InvalidOperationException(type.Name + " has no member " + name);
        }

        private static object Convert(JsonElement value, Type type)
        {
            if (type == typeof(float)) return value.GetSingle();
            if (type == typeof(int)) return value.GetInt32();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type == typeof(string)) return value.GetString();
            if (type.IsEnum) return Enum.Parse(type, value.GetString());
            if (typeof(Object).IsAssignableFrom(type)) return Load(value.GetString(), type);
            float[] n = value.ValueKind == JsonValueKind.Array ? value.EnumerateArray().Select(e => e.GetSingle()).ToArray() : null;
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            MethodInfo implicitFrom = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .First(m => m.Name == "op_Implicit" && m.ReturnType == type && (m.GetParameters()[0].ParameterType == typeof(Color)) == (n != null));
            return implicitFrom.Invoke(null, new[] { Convert(value, implicitFrom.GetParameters()[0].ParameterType) });
        }
    }

    internal static class Cloning
    {
        private static readonly Dictionary<Type, FieldInfo[]> Fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
        {
            if (original is Material material)
            {
                // The copy keeps the source's name, while Unity's Instantiate adds "(Clone)" to
                // the name of the copy.
                return new Material(material);
            }
            // Any other asset, such as a Mesh, fails this cast and throws, though Unity's
            // Instantiate copies those too.
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            EnterScene(root);
            EngineHost.RefreshActivation(root);
            return original is Component ? map[original] : root;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            EngineHost.BuildingAsset = true;
            GameObject copy;
            try
            {
                copy = new GameObject(source.name);
            }
            finally
            {
                EngineHost.BuildingAsset = false;
            }
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform) && !component.destroyed)
                {
                    var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone.Attach(copy);
                    copy.components.Add(clone);
                    map[component] = clone;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void EnterScene(GameObject go)
        {
            go.inScene = true;
            EngineHost.AddToScene(go);
            foreach (Transform child in go.transform.children)
            {
                EnterScene(child.gameObject);
            }
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in FieldsOf(from.GetType()))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(arrayCopy.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
                default:
                    // Values of other kinds are shared, not copied: a field holding an instance of
                    // a [Serializable] class ends up as the same object in the original and the
                    // clone, while Unity gives the clone its own copy.
                    return value;
            }
        }

        /// <summary>
        /// The fields copied for a component type: all state of a built-in component; for a script,
        /// the fields Unity serialises (public or [SerializeField], of a serialisable type) and
        /// whether it is enabled.
        /// </summary>
        private static FieldInfo[] FieldsOf(Type type)
        {
            lock (Fields)
            {
                if (Fields.TryGetValue(type, out FieldInfo[] found))
                {
                    return found;
                }
                var list = new List<FieldInfo>();
                bool script = typeof(MonoBehaviour).IsAssignableFrom(type);
                for (Type t = type; t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool builtIn = t.Assembly == typeof(Component).Assembly;
                        // A public field marked [NonSerialized] passes this test and is copied,
                        // though Unity skips such fields.
                        if (builtIn || (script && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly
                                        && Serialisable(f.FieldType)))
                        {
                            list.Add(f);
                        }
                    }
                }
                found = list.ToArray();
                Fields[type] = found;
                return found;
            }
        }

        private static bool Serialisable(Type type)
        {
            // Nested and multidimensional arrays, and lists of lists, pass through this recursion
            // as serialisable, though Unity serialises none of them.
            if (type.IsArray)
            {
                return Serialisable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serialisable(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                   || (type.IsValueType && type.Assembly == typeof(Object).Assembly)
                   || (type.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsInterface);
        }
    }
}
