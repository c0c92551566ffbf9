// Stand-in for UnityEngine.Resources (Unity engine): assets the host registered under a path.
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        // A folder path may end in '/', as in "Rooms/0/".
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = path.TrimEnd('/');
            return Engine.resources.Where(r => r.path == path || r.path.StartsWith(path + "/"))
                .Select(r => r.asset).OfType<T>().ToArray();
        }
    }
}
