/*
 * Runs a build cursor. While a thing type is held, each unpaused frame draws that type's sprite at
 * the mouse and scales it by 3 divided by the main camera's orthographic size. A left click asks
 * the map generator to buy a non-wall type inside the circle the UI reports under the mouse. Clear
 * drops the held type and hides the image and collider. It runs after a failed buy, after a single
 * build unless Shift is held, when player 1 can no longer afford the type, and on right click.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatingThing : MonoBehaviour {

    public ThingType thingType;
    public Image image;
    public Circle currentCircle;
    public BoxCollider2D boxCollider2D;
    public RectTransform rectTransform;
    GameObject manager;
    public ManageContent manageContent;
    public GenerateMap generateMap;
    public ManageUI manageUI;
    public General general;

    /// <summary>
    /// Caches the Manager object's scripts and this object's components, then calls Clear so the
    /// cursor starts hidden with no type held.
    /// </summary>
    void Awake() {
        image = GetComponent<Image>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        rectTransform = GetComponent<RectTransform>();
        manager = GameObject.Find("Manager");
        manageContent = manager.GetComponent<ManageContent>();
        generateMap = manager.GetComponent<GenerateMap>();
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        Clear();
    }

    void Update() {
        // While paused, the early return also skips the right-click cancel at the end.
        if( general.isPaused != 0) {
            return;
        }

        if( thingType == null ) {
            Clear();
        } else {
            image.enabled = true;
            image.sprite = thingType.sprite;
            boxCollider2D.enabled = true;
            // The sprite shrinks as the camera zooms out. A size of 6 gives scale 0.5, and a size
            // of 3 gives scale 1.
            rectTransform.localScale = Vector3.one * (3/Camera.main.orthographicSize);
            float mx, my, scrx, scry;
            scrx = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            scry = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
            mx = Input.mousePosition.x;
            my = Input.mousePosition.y;
            // The cursor is moved to the raw mouse position in screen pixels with z 0, not to a
            // world position.
            Vector3 newPos = new Vector3(mx, my, 0);
            transform.position = newPos;
            if ( Input.GetMouseButtonDown(0) ) {
                if( thingType.isWall == 0 ) {
                    if( manageUI.currentCircle != null ) {
                        // Building in a circle needs that circle to hold no hostiles for player 1,
                        // or to already hold one of player 1's buildings.
                        if( manageUI.currentCircle.HasNoHostiles(general.players[1]) == 1 || manageUI.currentCircle.ContainsBuilding(general.players[1]) == 1) {
                            if( manageUI.currentCircle.isDiscovered == 1 || general.cheatMode == 1 ) {
                                Thing building = generateMap.Buy(manageUI.mouseWorldPos.x, manageUI.mouseWorldPos.y, thingType, manageUI.currentCircle, null);
                                // A null result from Buy counts as a failed purchase, so the held
                                // type is dropped.
                                if( building == null ) {
                                    Clear();
                                }
                                // The null check is needed because the step above may already have
                                // cleared the type. Holding either Shift key keeps a single-build
                                // type for another placement.
                                if( thingType != null && thingType.multiBuild == 0 && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift)) {
                                    Clear();
                                }
                            }
                        }
                    }
                }

                // Runs on every left click, walls included, so the cursor drops a type as soon as
                // player 1's resources no longer cover its price.
                if( thingType != null && general.HasResourcesToBuy(general.players[1], thingType) == 0) {
                    Clear();
                }
            }
        }

        if( Input.GetMouseButtonDown(1)) {
            Clear();
        }


    }

    /// <summary>
    /// Also called from Awake, so the image and collider must already be cached before the first
    /// call.
    /// </summary>
    public void Clear() {
        thingType = null;
        image.enabled = false;
        image.sprite = null;
        boxCollider2D.enabled = false;
    }

}
