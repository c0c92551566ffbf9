using UnityEngine;

/// <summary>
/// Wraps a ParticleSystem so that gameplay plays and stops it through one place, at a given
/// position.
/// </summary>
public class ReplayedParticleSystem : MonoBehaviour
{
    public ParticleSystem Particles;

    private void Awake()
    {
        if (Particles == null)
        {
            Particles = GetComponent<ParticleSystem>();
        }
    }

    public void PlayWithReplay(Vector3 position)
    {
        // Recording the play into the replay comes with the replay issue.
        transform.position = position;
        Particles.Play();
    }

    public void StopWithReplay()
    {
        Particles.Stop();
    }

    public bool IsPlaying()
    {
        return Particles.isPlaying;
    }

    public bool IsStopped()
    {
        return !Particles.isPlaying;
    }
}
