// Stand-in for Unity's UnityEngine.Material and Shader (not Unity's code): a material keeps its
// shader, colours and textures by property name; shaders are named objects. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        private Shader(string name)
        {
            this.name = name;
        }

        // Every shader name is known: there is no shader on disk to look up.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Shader shader;
            // An unseen name makes a new shader where Unity would give null; later calls with that
            // name get the same object.
            if (!_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader(name);
                _shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Shader _shader;

        // For blank assets (Resources.Load).
        private Material() : this(Shader.Find("Standard"))
        {
        }

        public Material(Shader shader)
        {
            _shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            _shader = source._shader;
            renderQueue = source.renderQueue;
            _colors = new Dictionary<string, Color>(source._colors);
            _textures = new Dictionary<string, Texture>(source._textures);
            name = source.name;
        }

        public Shader shader
        {
            get { return _shader; }
            set { _shader = value; }
        }

        // Unity's geometry queue until a caller sets one (shaders bring no queue of their own here).
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return _colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return _textures.TryGetValue(name, out value) ? value : null;
        }

        internal override Object CloneObject()
        {
            return new Material(this);
        }
    }
}
