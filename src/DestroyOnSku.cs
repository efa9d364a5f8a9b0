/*
 * Destroys its object at Awake unless the runtime store type is one of validTypes, so an empty
 * list always destroys it.
 */
using UnityEngine;

public class DestroyOnSku : MonoBehaviour {
  public Sku.Type[] validTypes;
  private void Awake() {
    bool valid = false;
    foreach (Sku.Type type in validTypes) {
      if (type == Sku.GetRuntimeType()) {
        valid = true;
      }
    }
    if (!valid) {
      Destroy(gameObject);
    }
  }
}
