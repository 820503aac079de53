using UnityEngine;

/// <summary>
/// Plays a one-shot clip at a point in the world on a temporary AudioSource, which is removed when
/// the clip ends. Callers may route the returned source to a mixer group.
/// </summary>
public static class PlayAudioAtPos
{
    public static AudioSource PlayClipAt(AudioClip clip, Vector3 pos, float vol, float pitch, float spatialBlend, float minDist, float maxDist)
    {
        GameObject tempGO = new GameObject("TempAudio");
        tempGO.transform.position = pos;
        AudioSource aSource = tempGO.AddComponent<AudioSource>();
        aSource.clip = clip;
        aSource.volume = vol;
        aSource.pitch = pitch;
        aSource.spatialBlend = spatialBlend;
        aSource.minDistance = minDist;
        aSource.maxDistance = maxDist;
        aSource.Play();
        Object.Destroy(tempGO, clip.length);
        return aSource;
    }
}
