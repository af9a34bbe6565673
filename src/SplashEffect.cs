using UnityEngine;

public class SplashEffect : MonoBehaviour {

    float scale;
    float targetScale;
    
    GameObject manager;
    General general;

    void Awake() {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
    }
    public void Init (ThingType tthingType) {
        // Example: a splashRadius of 1.75 gives a target of (1.75 + 0.25) / 10 = 0.2; the extra
        // 0.25 keeps a splash with radius 0 visible.
        targetScale = (tthingType.splashRadius + 0.25f) / 10f;      //0.25, is the visual, it also needs to have some visual seize for when the attack hits barely. Lilypads fault.
        // The ring starts at a tenth of its final size.
        scale = targetScale / 10;                                   //10 Because it was on scalevalues previously, and this did a lot simcier visuals. Then 3 of unit scale multiplied 
    }
    void Update () {
        if (general.isPaused != 0) {
            return;
        }
        // The ring eases toward its target and is removed at 95 percent; the easing alone would
        // never reach 100 percent.
        scale += (targetScale - scale) * Time.deltaTime * 15;
        scale = Mathf.Min(scale, targetScale);
        if (scale >= 0.95 * targetScale) {
            Destroy(gameObject);
        }
        else {
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
