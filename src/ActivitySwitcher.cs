/*
 * Exposes this GameObject's own active flag as a read-write property.
 */
using UnityEngine;

public class ActivitySwitcher : MonoBehaviour {
  public bool IsActive {
    get {
      // activeSelf ignores parents, so this can be true while hidden.
      return gameObject.activeSelf;
    }
    set {
      gameObject.SetActive(value);
    }
  }
}
