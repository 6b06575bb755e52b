// Stand-in for UnityEngine (Unity engine): rendering objects; they keep what is set and draw nothing.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public Vector2 pivot { get; set; }
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> props = new Dictionary<int, object>();
        internal Renderer madeFor;

        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            props = new Dictionary<int, object>(source.props);
        }

        public Shader shader { get; set; }

        public void SetFloat(int id, float value) => props[id] = value;
        public void SetVector(int id, Vector4 value) => props[id] = value;
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> props = new Dictionary<int, object>();

        public void SetColor(int id, Color value) => props[id] = value;
        public void SetVectorArray(int id, Vector4[] values) => props[id] = (Vector4[])values.Clone();
    }

    public class Renderer : Component
    {
        private Material shared;

        public bool enabled { get; set; } = true;

        // Nothing is drawn: an enabled renderer on an active object counts as seen by a camera.
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => shared;
            set => shared = value;
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (shared != null && shared.madeFor != this)
                {
                    shared = new Material(shared) { name = shared.name + " (Instance)", madeFor = this };
                }
                return shared;
            }
            set => shared = value;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Resolution screen = Screen.currentResolution;
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            // The ray is built from Screen.currentResolution, whereas Unity uses the camera's own
            // pixel rectangle, so the two differ for a camera or window that does not fill that
            // resolution.
            float x = (2f * pos.x / screen.width - 1f) * t * screen.width / screen.height;
            float y = (2f * pos.y / screen.height - 1f) * t;
            Vector3 dir = transform.rotation * new Vector3(x, y, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            private readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public float duration
            {
                get => ps.duration;
                // No check is made here, while Unity reports an error when the duration is set on
                // a system that is playing.
                set => ps.duration = value;
            }
        }

        private float duration = 5f;

        public MainModule main => new MainModule(this);
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        /// <summary>
        /// Both arguments are ignored: only the flag changes, while Unity also stops child systems
        /// when withChildren is true and clears live particles for StopEmittingAndClear.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;
    }

    public static class Graphics
    {
        /// <summary>
        /// The empty body copies nothing, so dest keeps whatever it held, unlike Unity.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex,
            MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows)
        {
        }

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count,
            MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows)
        {
        }
    }
}
