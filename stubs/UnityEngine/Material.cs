// Stand-in for Unity's Material (engine stand-in): a property bag (colours, floats, textures, vectors), render queue and shader; keywords are not kept (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        Shader _shader;
        int _renderQueue = -1;

        // The renderer whose own copy this is (see Renderer.material).
        internal Renderer instanceOwner;

        public Material(Shader shader)
        {
            _shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            _shader = source._shader;
            _renderQueue = source._renderQueue;
            CopyPropertiesFromMaterial(source);
            name = source.name;
        }

        // Setting the shader brings back the shader's own render queue, as in Unity.
        public Shader shader
        {
            get { return _shader; }
            set
            {
                _shader = value;
                _renderQueue = -1;
            }
        }

        // The shader's queue (Geometry, 2000) unless set.
        public int renderQueue
        {
            get { return _renderQueue >= 0 ? _renderQueue : 2000; }
            set { _renderQueue = value; }
        }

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

        public bool HasProperty(string name) { return _properties.ContainsKey(name); }

        public void SetColor(string name, Color value) { _properties[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }

        public void SetFloat(string name, float value) { _properties[name] = value; }

        public void SetVector(string name, Vector4 value) { _properties[name] = value; }

        public void SetTexture(string name, Texture value) { _properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }

        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }

        // Activates the pass for GL drawing; nothing is drawn.
        public bool SetPass(int pass) { return true; }

        public void CopyPropertiesFromMaterial(Material source)
        {
            foreach (var p in source._properties) _properties[p.Key] = p.Value;
        }

        T Get<T>(string name)
        {
            object value;
            return _properties.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }
    }
}
