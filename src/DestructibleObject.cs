using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Something the player can shatter: a finished building (added when it finishes or is loaded) or a prop.
/// A tap on it in shatter mode frees its cells, plays the particles and a trigger sound, knocks nearby
/// snowgies away and destroys it.
/// </summary>
public class DestructibleObject : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (DestructionManager.instance.destructionMode && !eventData.dragging)
        {
            Shatter();
        }
    }

    private void Shatter()
    {
        // Residents are let go first, so they are not destroyed along with the building.
        foreach (HeroCharacterAttachPoint point in GetComponentsInChildren<HeroCharacterAttachPoint>())
        {
            point.AttachOccupier(null);
        }
        GetComponentInChildren<GridObject>().CleanupForDestroy();
        ParticleManager.instance.DestroyObject(transform.position);
        SoundManager.instance.PlaySound(SoundConfig.GetRandomSound(SoundConfig.instance.destructionTriggers));
        foreach (SnowgieCharacter snowgie in FindObjectsOfType<SnowgieCharacter>())
        {
            if (Vector3.Distance(snowgie.transform.position, transform.position) < DestructionManager.instance.explosionRadius)
            {
                snowgie.SufferExplosion(this);
            }
        }
        DestructionAnalyticsHandler.RecordDestroyObject();
        Destroy(gameObject);
    }
}
