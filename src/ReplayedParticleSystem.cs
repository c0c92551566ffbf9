using UltimateReplay;
using UnityEngine;

/// <summary>
/// Wraps a ParticleSystem so that gameplay plays and stops it through one place, at a given
/// position, and a replay plays it again at the same moment.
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
        Play(position);
        GetComponentInParent<ReplayObject>()?.RecordEvent(() => Play(position));
    }

    private void Play(Vector3 position)
    {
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
