// Stand-in for Unity's Shader (engine stand-in): a named shader; Find gives the one shader of that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();

        Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader;
            if (!_byName.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                _byName[name] = shader;
            }
            return shader;
        }
    }
}
