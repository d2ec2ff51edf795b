// Stand-in for Unity's renderers (not Unity's code): Renderer, SpriteRenderer, MeshRenderer and
// MeshFilter keep the state that callers set and read back; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        // The renderer whose own copy the first material is (an Instantiate copy makes its own).
        private int _materialOwner;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                _materials = new Material[] { value };
                _materialOwner = 0;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set
            {
                _materials = value == null ? new Material[0] : (Material[])value.Clone();
                _materialOwner = 0;
            }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material (a
        // blank one when there is none), which sharedMaterial then returns too.
        public Material material
        {
            get
            {
                InstanceMaterial();
                return _materials[0];
            }
            set
            {
                SetFirstMaterial(value);
                _materialOwner = GetInstanceID();
            }
        }

        public Material[] materials
        {
            get
            {
                InstanceMaterial();
                return (Material[])_materials.Clone();
            }
            set
            {
                _materials = value == null ? new Material[0] : (Material[])value.Clone();
                _materialOwner = GetInstanceID();
            }
        }

        private void InstanceMaterial()
        {
            if (_materialOwner == GetInstanceID())
            {
                return;
            }
            Material source = sharedMaterial;
            Material copy = source != null ? new Material(source) : new Material(Shader.Find("Standard"));
            copy.name = (source != null ? source.name : "Default-Material") + " (Instance)";
            SetFirstMaterial(copy);
            _materialOwner = GetInstanceID();
        }

        private void SetFirstMaterial(Material value)
        {
            if (_materials.Length == 0)
            {
                _materials = new Material[1];
            }
            _materials[0] = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
