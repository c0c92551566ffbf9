/*
 * Reloads the current scene: on enable it sets SceneName to the active scene's name.
 */
using UnityEngine.SceneManagement;

public class UI_RematchButton : UI_LevelButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        SceneName = SceneManager.GetActiveScene().name;
    }
}
