/*
 * Zooms the orthographic main camera with the scroll wheel, pans it with WASD or the arrow keys
 * and drags it with the middle mouse button, but only while no menu is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraMoves : MonoBehaviour {
	private float cameraDistanceMax;
	private float cameraDistanceMin;
	private float scrollSpeed;
	public float defaultCameraDistance;
	private Transform camTrans;
	private Vector3 mousePos;
	private GameObject manager;
	private General general;

	private void Awake() {
		manager=GameObject.Find("Manager");
		general=manager.GetComponent<General>();
		camTrans=Camera.main.transform;
		cameraDistanceMax=70f;
		cameraDistanceMin=0.2f;
		defaultCameraDistance=7f;
		// This must run after defaultCameraDistance is set, so that the reset applies 7.
		ResetCameraDistance();
		scrollSpeed=4f;
	}
	private void Update() {
		if(general.manageUI.activeMenu!=0){
			//if other menus are open
			return;
		}
		// The cubed factor makes zoom steps larger when zoomed out: at distance 7, a scroll of 0.1
		// moves 0.1·4·1.1³≈0.53, while at 70 the factor is 8.
		general.cameraDistance-=Input.GetAxis("Mouse ScrollWheel")*scrollSpeed*Mathf.Pow(1f+general.cameraDistance/cameraDistanceMax,3f);
		general.cameraDistance=Mathf.Clamp(general.cameraDistance,cameraDistanceMin,cameraDistanceMax);
		Camera.main.orthographicSize=general.cameraDistance;

		float hspeed=0f;
		float vspeed=0f;
		// Pan speed is five times the zoom level per second, so it stays steady on screen.
		float realMoveSpeed=general.cameraDistance*5*Time.deltaTime;
		if(Input.GetKey(KeyCode.A)||Input.GetKey(KeyCode.LeftArrow)){
			hspeed=-realMoveSpeed;
		}
		// When opposite keys are held, the later check wins, so right beats left and down beats
		// up.
		if(Input.GetKey(KeyCode.D)||Input.GetKey(KeyCode.RightArrow)){
			hspeed=realMoveSpeed;
		}
		if(Input.GetKey(KeyCode.W)||Input.GetKey(KeyCode.UpArrow)){
			vspeed=realMoveSpeed;
		}
		if(Input.GetKey(KeyCode.S)||Input.GetKey(KeyCode.DownArrow)){
			vspeed=-realMoveSpeed;
		}
		camTrans.Translate(new Vector3(hspeed,vspeed,0));
		if(Input.GetMouseButton(2)){
			// Moving by the world-space gap between last frame's cursor and this frame's cursor
			// keeps the dragged point under the mouse.
			Vector3 dif=FromMainScreenToWorld(mousePos)-FromMainScreenToWorld(Input.mousePosition);
			camTrans.position+=dif;
		}
		
		mousePos=Input.mousePosition;
	}
	private Vector3 FromMainScreenToWorld(Vector3 v){
		return Camera.main.ScreenToWorldPoint(v);
	}
	public void ResetCameraDistance(){
		general.cameraDistance=defaultCameraDistance;
	}
	public void ToV3Point(Vector3 v3){
		camTrans.position=new Vector3(v3.x,v3.y,transform.position.z);
	}
}
