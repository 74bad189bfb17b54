// Stand-in for the Unity engine (renderers, lines, trails, meshes, materials, shaders, lights,
// projectors, cameras). Nothing is drawn; each holds its state. Renderer.material gives the renderer
// its own copy of the shared material, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        private static readonly List<string> Names = new List<string>();

        internal static readonly Shader Standard = new Shader();

        /// <summary>
        /// The queue the shader draws in (the geometry queue).
        /// </summary>
        public int renderQueue
        {
            get { return 2000; }
        }

        public static int PropertyToID(string name)
        {
            lock (Ids)
            {
                if (!Ids.TryGetValue(name, out int id))
                {
                    id = Names.Count;
                    Names.Add(name);
                    Ids[name] = id;
                }
                return id;
            }
        }

        internal static string NameOf(int id)
        {
            lock (Ids)
            {
                return Names[id];
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private int _renderQueue = -1;

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _renderQueue = source._renderQueue;
        }

        /// <summary>
        /// The queue set on the material, or the shader's own when set to -1.
        /// </summary>
        public int renderQueue
        {
            get { return _renderQueue == -1 ? shader.renderQueue : _renderQueue; }
            set { _renderQueue = value; }
        }

        public Shader shader
        {
            // Every material reports the one Standard shader, so every material's shader queue is
            // 2000; in Unity a material's shader can be set, and each shader takes its queue from
            // its own Queue tag.
            get { return Shader.Standard; }
        }

        public Color GetColor(string propertyName)
        {
            return _colors.TryGetValue(propertyName, out Color c) ? c : Color.clear;
        }

        public Color GetColor(int nameID)
        {
            return GetColor(Shader.NameOf(nameID));
        }

        public void SetColor(string propertyName, Color color)
        {
            _colors[propertyName] = color;
        }

        public void SetColor(int nameID, Color color)
        {
            SetColor(Shader.NameOf(nameID), color);
        }

        public float GetFloat(string propertyName)
        {
            return _floats.TryGetValue(propertyName, out float f) ? f : 0f;
        }

        public void SetFloat(string propertyName, float value)
        {
            _floats[propertyName] = value;
        }
    }

    public sealed class Mesh : Object
    {
        private readonly List<Color32> _colors = new List<Color32>();

        public int vertexCount { get; internal set; }

        public void SetColors(List<Color32> inColors)
        {
            // Colours are kept whatever their number, with no check against vertexCount; Unity
            // rejects a list whose length differs from the mesh's vertex count.
            _colors.Clear();
            _colors.AddRange(inColors);
        }
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _instanced;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        internal override bool IsEnabled => _enabled;

        public Material sharedMaterial { get; set; }

        /// <summary>
        /// The renderer's own material: on first use a copy of the shared material replaces it.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, _instanced))
                {
                    _instanced = new Material(sharedMaterial);
                    sharedMaterial = _instanced;
                }
                return sharedMaterial;
            }
        }

        /// <summary>
        /// A zero-size box at the object's position; in Unity a mesh renderer's bounds enclose its
        /// mesh in world space.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public bool useWorldSpace { get; set; } = true;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }

        /// <summary>
        /// The world box around the line's points.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (_positions.Length == 0)
                {
                    return base.bounds;
                }
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                foreach (Vector3 p in _positions)
                {
                    Vector3 w = useWorldSpace ? p : transform.TransformPoint(p);
                    min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                    max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
                }
                // Line width is not added to the box, while Unity's line bounds also cover the
                // width of the line.
                return new Bounds((min + max) / 2f, max - min);
            }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        /// <summary>
        /// Removes the trail's points; the stand-in keeps none.
        /// </summary>
        public void Clear()
        {
        }
    }

    public enum LightRenderMode
    {
        Auto,
        ForcePixel,
        ForceVertex
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;

        public LightRenderMode renderMode { get; set; }

        public LightShadows shadows { get; set; }
    }

    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>
        /// The first enabled camera of the scene whose object is tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.SceneObjects())
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }
    }
}
