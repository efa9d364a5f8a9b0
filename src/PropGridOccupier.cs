/*
 * On its first Update, a prop linked to an unpurchased IAP spawns a locked character and a locked
 * building at its footprint and retextures its meshes, unless LevelDataHolder's useDrone is on.
 * Props with no IAP link just mark themselves initialized.
 */
using UnityEngine;

public class PropGridOccupier : MonoBehaviour {

	public bool iapLink = false;
	public StoreManager.IAP iap;

	bool initialized = false;

	public GameObject lockedCharacter;
	public GameObject lockedBuilding;
	public Texture2D lockedTexture;
	public Sprite regionMapIcon;

	public Collider excludedArea;

	public bool isPurchased;

	void Start()
	{
		// isPurchased is cached here, but Update queries the store directly.
		isPurchased = StoreManager.Instance.IsProductPurchased(iap);
	}

	// Update is called once per frame
	void Update () {
		if (!initialized && !iapLink) {
			initialized = true;
		}
		// While useDrone is on, initialized stays false, so this check repeats every frame until
		// useDrone turns off.
		if (!initialized && iapLink && !LevelDataHolder.instance.useDrone) {
			if(!StoreManager.Instance.IsProductPurchased(iap)){
				Vector3 pos = this.GetComponent<Renderer>().bounds.center;
				// The position is flattened to ground level (y = 0), and the character spawns 3
				// units toward negative z.
				pos = new Vector3(pos.x, 0, pos.z);
				GameObject instantiatedChar = GameObject.Instantiate (lockedCharacter, pos - Vector3.forward * 3 , Quaternion.Euler(0, 150, 0)); 
				// This strips only the root's components and keeps its Transform, so the child
				// Collider and Animator used below remain.
				foreach (Component c in instantiatedChar.GetComponents(typeof(Component))) {
					if(c.GetType () != typeof(Transform))
						Destroy(c);
				}
				// Lifts the character by its collider's half height.
				instantiatedChar.transform.position += Vector3.up * instantiatedChar.GetComponentInChildren<Collider>().bounds.extents.y;

				instantiatedChar.GetComponentInChildren<Animator>().Play("Quest");
				GameObject.Instantiate (lockedBuilding, pos, lockedBuilding.transform.rotation); 
				foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>())
				{
					mr.material.mainTexture = lockedTexture;
				}
			}
			initialized = true;
		}
	}
}
