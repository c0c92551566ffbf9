using UnityEngine;

/// <summary>
/// Target practice target: fulfilled once a ball has hit it. The match ends when every target is.
/// </summary>
public class Target : MonoBehaviour, MatchLogic.MatchEndCondition
{
    private bool isHit;

    private void Start()
    {
        SingletonBehaviour<MatchLogic>.Instance.AddMatchEndCondition(this);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isHit || other.GetComponent<Baseball>() == null)
        {
            return;
        }

        isHit = true;
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.TargetHit, true);
    }

    public bool IsFulfilled()
    {
        return isHit;
    }
}
