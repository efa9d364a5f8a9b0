/*
 * Per-item settings for a preview entry: pose, scale, ghost scale, the prefab to spawn, a UI
 * sprite and its kind.
 */
using UnityEngine;

public class PreviewObjectData : MonoBehaviour {

	public Vector3 rotation;
	public float scale = 1;
	public float ghostScale = 1;
	public PreviewType previewType;
	public GameObject prefabToSpawn;
	public Vector3 offset;
	public Sprite uiSprite;

	public enum PreviewType {
		Model,
		ModelComponent,
		Decoration,
		BuildingMaterial,
		Character,
		Triple,
		TripleModel
	};

	/// <summary>
	/// True for every kind except Decoration and ModelComponent, the two kinds that
	/// TouchablePreviewObject turns into decorations.
	/// </summary>
	public virtual bool UseStripComponents() {
		return previewType != PreviewType.Decoration && previewType != PreviewType.ModelComponent;
	}
}
