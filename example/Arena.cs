// What stands in every match scene's arena: the player and ball spawners with their prefabs, floor, walls, goals.
namespace Example
{
    public static partial class Scenes
    {
        private static void BuildArena(bool targetPractice)
        {
        }
    }
}
