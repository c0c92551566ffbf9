// The match scenes: Level_<n>, HowToPlay and TargetPractice_<n> (Unity's match scenes).
namespace Example
{
    public static partial class Scenes
    {
        private static void RegisterMatchScenes()
        {
        }
    }
}
