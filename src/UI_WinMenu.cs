using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-of-match banner. UI_Ingame activates it and writes the winner into WinnerText.
/// </summary>
public class UI_WinMenu : MonoBehaviour
{
    public Text WinnerText;
}
