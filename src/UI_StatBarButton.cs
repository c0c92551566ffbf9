/// <summary>
/// Plain menu item with only the base class behaviour.
/// </summary>
public class UI_StatBarButton : UI_MenuItem
{
}
