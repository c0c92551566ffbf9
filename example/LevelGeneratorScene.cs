// The level-generator scene (the older platformer): generator, room and tile prefabs, enemies, items and a player.
namespace Example
{
    public static partial class Scenes
    {
        private static void RegisterLevelGenerator()
        {
        }
    }
}
