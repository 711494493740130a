// Stand-in for Unity's Material (headless engine stand-in): properties are kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture { get; set; }

        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) && v is float ? (float)v : 0f;
        }

        public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }

        public Color GetColor(string propertyName)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) && v is Color ? (Color)v : Color.white;
        }

        /// <summary>
        /// True only for properties set on this material or copied from its source, where Unity
        /// asks the shader, so a shader property never set still counts there.
        /// </summary>
        public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }
    }
}
