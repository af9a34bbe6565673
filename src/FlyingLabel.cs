/*
 * Shows a floating text label. Awake finds children named Text and TextShadow. Init gives both the
 * same string but colours only the main text. Each unpaused frame the label rises 0.3 units per
 * second, and it destroys itself after 2 seconds of unpaused time.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyingLabel : MonoBehaviour {

    Text textRenderer, textShadowRenderer;
    GameObject textObject, textShadowObject;
    float duration;
    Vector3 moveVector;
    GameObject manager;
    General general;

    void Awake() {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        textObject = transform.FindChild("Text").gameObject;
        textShadowObject = transform.FindChild("TextShadow").gameObject;
        textRenderer = textObject.GetComponent<Text>();
        textShadowRenderer = textShadowObject.GetComponent<Text>();
        duration = 2.0f;
        moveVector = new Vector3(0, 0.3f, 0f);
    }

    void Update() {
        if( general.isPaused != 0) {
            return;
        }

        // The countdown only advances while unpaused, so time spent paused does not shorten the
        // label's life.
        duration -= Time.deltaTime;
        if( duration <= 0) {
            // Destroy takes effect at the end of the frame, so the Translate below still runs once
            // more.
            Destroy(gameObject);
        }
        transform.Translate(moveVector * Time.deltaTime);
    }

    public void Init(string ttext, Color tcolor) {
        textRenderer.text = ttext;
        textShadowRenderer.text = ttext;
        textRenderer.color = tcolor;
    }
}
