// The main menu's menus and buttons (Unity's MainMenu scene).
namespace Example
{
    public static partial class Scenes
    {
        private static void BuildMenus()
        {
        }
    }
}
