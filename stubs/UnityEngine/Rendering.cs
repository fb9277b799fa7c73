// Stand-in for Unity rendering: renderers, materials with float properties, shaders, particle systems (no state).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _found = new();

        /// <summary>
        /// Unlike Unity, which returns null for a shader it cannot find, this stub makes one for
        /// any name.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!_found.TryGetValue(name, out var s) || s == null) _found[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> _floats = new();

        public Material(Shader shader)
        {
        }

        public void SetFloat(int nameID, float value) => _floats[nameID] = value;
        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out var v) ? v : 0;
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public Material material
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set => _materials = new[] { value };
        }
        public Material[] materials => (Material[])_materials.Clone();
        public Bounds bounds
        {
            get
            {
                // Unlike Unity, the box ignores the mesh and rotation: it is the position sized by
                // the absolute lossy scale.
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }

        public void SetMaterials(List<Material> materials) => _materials = materials.ToArray();
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public void Play(bool withChildren = true)
        {
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
        }
    }
}
