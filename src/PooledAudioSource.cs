/*
 * Marks a pooled AudioSource busy for a clip's length; replaying cancels the earlier timer so it
 * cannot free the source early, and destroying it removes it from the pool.
 */
using System.Collections;
using UnityEngine;

public class PooledAudioSource : MonoBehaviour
{
    public AudioSource ASource;
    public bool InUse;
    Coroutine m_lockdownRoutine;

    public void OnPlay(float length)
    {
        if (m_lockdownRoutine != null)
            StopCoroutine(m_lockdownRoutine);
        InUse = true;
        m_lockdownRoutine = StartCoroutine(Lockdown(length));
    }

    private IEnumerator Lockdown(float length)
    {
        yield return new WaitForSeconds(length);
        InUse = false;
    }

    private void OnDestroy()
    {
        AudioManager.Instance.m_aSourcePool.Remove(this);
    }
}
