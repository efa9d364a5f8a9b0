/*
 * Turns a dragged character preview into a decoration-ready character that takes over the drag,
 * and holds serializable data pairing a character with its store purchase.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterPreviewObject : TouchablePreviewObject
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void CreateObject(PointerEventData eventData)
	{
        // Moves this preview 1000 units above startingPosition.
        transform.localPosition = startingPosition + Vector3.up * 1000;
		touchedObject = Instantiate(prefabToSpawn);
		CharacterManager.SetupCharacterForDecoration(touchedObject);

		PreviewManager.instance.previewObjects.Add(touchedObject);
		touchedObject.GetComponent<DecorationTouchHandler>().OnBeginDrag(eventData);
		OnDrag(eventData);
	}
}

[System.Serializable]
public class LockedCharacter
{
    public bool isDefaultIncluded;
    public StoreManager.IAP iap;
    public GameObject character;
}
