using UnityEngine;

/// <summary>
/// Goal trigger: a ball entering it scores for PlayerTeam, credited to the player who touched the
/// ball last; an own goal when that player is of the other team.
/// </summary>
public class Goal : MonoBehaviour
{
    public UI_SelectTeamMenu.PlayerTeam PlayerTeam;

    private void OnTriggerEnter2D(Collider2D other)
    {
        var ball = other.GetComponent<Baseball>();
        if (ball == null)
        {
            return;
        }

        var player = ball.LastTouchedPlayer;
        if (SingletonBehaviour<MatchLogic>.Instance.OnScore(PlayerTeam, player.RewiredPlayerId, player.PlayerTeam != PlayerTeam))
        {
            SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Goal, true);
        }
    }
}
