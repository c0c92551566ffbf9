/*
 * Opens Url through Application.OpenURL when clicked, after the base click effects.
 */
using UnityEngine;

public class UI_LinkButton : UI_MenuItem
{
    public string Url;

    public override void OnClickButton()
    {
        base.OnClickButton();
        Application.OpenURL(Url);
    }
}
