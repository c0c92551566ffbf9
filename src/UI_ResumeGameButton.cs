/// <summary>
/// Unpauses by toggling the in-game pause state with a null argument when clicked.
/// </summary>
public class UI_ResumeGameButton : UI_MenuItem
{
    public override void OnClickButton()
    {
        base.OnClickButton();
        SingletonBehaviour<UI_Ingame>.Instance.TogglePauseGame(null);
    }
}
