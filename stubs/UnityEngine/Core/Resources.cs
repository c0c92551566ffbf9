// Stand-in for UnityEngine.Resources (Unity engine): assets the host registered under a path.
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object =>
            Engine.resources.Where(r => r.path == path || r.path.StartsWith(path + "/"))
                .Select(r => r.asset).OfType<T>().ToArray();
    }
}
