/*
 * Logs "Clicked" each time Unity reports a mouse press on this object's collider.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour{

    private void OnMouseDown() {
        Debug.Log("Clicked");
    }
}
