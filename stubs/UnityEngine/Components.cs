// Stand-in for the Unity engine: the built-in components and assets that the scripts touch. Nothing
// is drawn or played: a mesh, a colour or a particle count is a value the host can read, a sound is
// one console line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A named asset: a sprite, a clip or an animator controller.</summary>
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
        }

        /// <summary>Each vertex gets the normalized sum of the faces that use it.</summary>
        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int t = 0; t + 2 < triangles.Length; t += 3)
            {
                int a = triangles[t], b = triangles[t + 1], c = triangles[t + 2];
                Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                normals[a] += face;
                normals[b] += face;
                normals[c] += face;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.Normalize(normals[i]);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        internal Renderer m_owner;
        public void SetColor(string name, Color color) => m_colors[name] = color;
        public Color GetColor(string name) => m_colors.TryGetValue(name, out Color c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_material;

        /// <summary>A copy owned by this renderer, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_material == null || m_material.m_owner != this)
                    m_material = new Material { m_owner = this };
                return m_material;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"[music] play {clip?.name}{(loop ? " (loop)" : "")}");
        }

        public void Pause()
        {
            isPlaying = false;
            Console.WriteLine($"[music] pause {clip?.name}");
        }

        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"[sound] {clip?.name}");
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class ParticleSystem : Component
    {
        public int m_maxParticles = 1000;
        public float m_startLifetime = 5;
        public float m_forceX;
        /// <summary>Particles emitted so far.</summary>
        public int particleCount { get; private set; }

        public MainModule main => new MainModule(this);
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule(this);
        public void Emit(int count) => particleCount += count;

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public int maxParticles { get => m_system.m_maxParticles; set => m_system.m_maxParticles = value; }
            public MinMaxCurve startLifetime
            {
                get => new MinMaxCurve(m_system.m_startLifetime);
                set => m_system.m_startLifetime = value.constant;
            }
        }

        public struct ForceOverLifetimeModule
        {
            private readonly ParticleSystem m_system;
            internal ForceOverLifetimeModule(ParticleSystem system) { m_system = system; }
            public MinMaxCurve x
            {
                get => new MinMaxCurve(m_system.m_forceX);
                set => m_system.m_forceX = value.constant;
            }
        }
    }
}
