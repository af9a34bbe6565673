/*
 * Click destroys the game object this component sits on, together with its children.
 */
using UnityEngine;

public class DismissableButton : MonoBehaviour {

    public void Click() {
        Destroy(gameObject);
    }
}
