/*
 * Plays its clip when clicked. If playAtLocation is set, the clip plays at this object's position.
 * Otherwise it goes through SoundManager, or through MusicManager when no SoundManager exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlaySoundOnClick : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
    public bool playAtLocation;
    public AudioClip clip;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (this.playAtLocation)
        {
            SoundManager.instance.PlaySoundAtLocation(this.clip, base.transform.position);
            return;
        }
        // The fallback to MusicManager applies only to the non-positional path.
        if (SoundManager.instance != null)
        {
            SoundManager.instance.PlaySound(this.clip, 1f);
            return;
        }
        MusicManager.Instance.PlaySFX(this.clip);
    }
}
