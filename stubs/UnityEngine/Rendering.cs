// Stand-in for the engine's rendering, audio, particle and animation types. Data only: they keep
// their values and draw or play nothing; a clip or animation has a length so that timed code runs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // This stub always returns a new shader with the given name, unlike Unity, which
            // returns null for a name it cannot find.
            return new Shader { name = name };
        }
    }

    public class Texture : Object
    {
        public int width = 1;
        public int height = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Pixels are not stored in this stub; Unity keeps them for GetPixel and uploads them on
        /// Apply.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }
    }

    public class Font : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            name = source.name;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                return;
            }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        /// <summary>
        /// This does nothing here, while Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void MarkDynamic()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [System.NonSerialized] bool instanced;

        // Reading the mesh gives this filter its own copy, as the engine does.
        public Mesh mesh
        {
            get
            {
                if (!instanced && sharedMesh != null)
                {
                    sharedMesh = new Mesh { name = sharedMesh.name, vertices = (Vector3[])sharedMesh.vertices.Clone(), triangles = (int[])sharedMesh.triangles.Clone(), bounds = sharedMesh.bounds };
                    instanced = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                instanced = true;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[1];
        [System.NonSerialized] bool instanced;

        public Material sharedMaterial
        {
            get { return sharedMaterials.FirstOrDefault(); }
            set { sharedMaterials = new[] { value }; instanced = false; }
        }

        // Reading the materials gives this renderer its own copies, as the engine does.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => m != null ? new Material(m) : new Material((Shader)null)).ToArray();
                    instanced = true;
                }
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                instanced = false;
            }
        }

        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { sharedMaterial = value; }
        }

        public Bounds bounds
        {
            // A box from position and scale stands in for the bounds here, not the rendered mesh's
            // world bounds as in Unity.
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool useWorldSpace = true;

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }

        public int positionCount
        {
            get { return positions.Length; }
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        /// <summary>
        /// The colours are dropped in this stub, unlike Unity, which keeps them for drawing.
        /// </summary>
        public void SetColors(Color start, Color end)
        {
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = Color.gray;
        public Rect pixelInset;
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public float depth;

        // The enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                return Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // A ray from the camera through a point given in viewport coordinates (0..1).
        public Ray ViewportPointToRay(Vector3 position)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, 1f);
            return new Ray(transform.position, transform.TransformDirection(local));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = local.z == 0f ? 1e-5f : local.z;
            return new Vector3((local.x / (z * h * aspect) + 1f) * 0.5f, (local.y / (z * h) + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool mute;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float dopplerLevel = 1f;
        public float panLevel = 1f;
        public int priority = 128;
        public float spatialBlend;
        [System.NonSerialized] float playStarted = -1f;

        public bool isPlaying
        {
            get { return playStarted >= 0f && clip != null && (loop || Time.time - playStarted < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch))); }
        }

        public float time
        {
            // For a looping clip this keeps growing past the clip length and ignores pitch, while
            // Unity's time wraps within the clip.
            get { return isPlaying ? Time.time - playStarted : 0f; }
        }

        public void Play()
        {
            playStarted = Time.time;
        }

        public void Play(ulong delay)
        {
            // The delay is ignored, so playback starts at once.
            Play();
        }

        public void Stop()
        {
            playStarted = -1f;
        }

        public void Pause()
        {
            // Pause acts the same as Stop here; Unity keeps the position so that UnPause can
            // resume.
            playStarted = -1f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public float emissionRate = 10f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float duration = 5f;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] int emitted;

        public bool isPlaying { get { return playing; } }
        public int particleCount { get { return emitted; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { emitted = 0; }
        /// <summary>
        /// Emit only adds to a count and particles never expire, so particleCount does not fall
        /// over time as it does in Unity.
        /// </summary>
        public void Emit(int count) { emitted += count; }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float weight;
        public float time;
        public bool enabled;
        public WrapMode wrapMode;

        public float length
        {
            get { return clip != null ? clip.length : 1f; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public List<AnimationClip> clips = new List<AnimationClip>();
        [System.NonSerialized] string playing;
        [System.NonSerialized] float playStart;

        public AnimationState this[string name]
        {
            get
            {
                AnimationClip c = clips.FirstOrDefault(x => x.name == name) ?? (clip != null && clip.name == name ? clip : null);
                // A new state is built on each read, so changes made to it are lost, unlike
                // Unity's lasting AnimationState.
                return new AnimationState { name = name, clip = c, enabled = playing == name, time = playing == name ? Time.time - playStart : 0f };
            }
        }

        public bool isPlaying
        {
            get { return playing != null && IsPlaying(playing); }
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }

        // The engine's animation step, after the frame's Update: a clip that is not looping stops
        // once it has played its length.
        internal void Advance()
        {
            // ClampForever and PingPong also stop here after one length, while in Unity they keep
            // playing.
            if (playing != null && wrapMode != WrapMode.Loop && Time.time - playStart >= this[playing].length)
            {
                playing = null;
            }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            // This returns true even for a name with no clip, where Unity returns false.
            playing = animation;
            playStart = Time.time;
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            Play(animation, mode);
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
        }

        public void Stop()
        {
            playing = null;
        }

        public void Stop(string name)
        {
            if (playing == name)
            {
                playing = null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            clips.Add(clip);
        }

        public IEnumerator GetEnumerator()
        {
            return clips.Select(c => this[c.name]).GetEnumerator();
        }
    }

    public class Animator : Behaviour
    {
        [System.NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [System.NonSerialized] readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public float speed = 1f;

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// The trigger stays set here; Unity clears it when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { float w; return layerWeights.TryGetValue(layerIndex, out w) ? w : 0f; }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { parameters["state"] = stateName; }
    }
}
