/// <summary>
/// Behaves exactly as UI_ChangeMenuButton and adds nothing to it.
/// </summary>
public class UI_SelectTeamButton : UI_ChangeMenuButton
{
}
