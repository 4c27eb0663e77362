/*
 * Drives an RTS-style camera by steering a clamped travel target, easing the camera toward it each
 * frame, and moving the audio listener to the terrain point the camera faces. Scroll input changes
 * height, WASD pans relative to the noRot transform, and FocusPosition lets other code jump the
 * view to a point. Start must run first, because it sets the static CameraTransform that
 * CameraPosition and FocusPosition read.
 */
using UnityEngine;
class CameraController : MonoBehaviour {
	internal static Transform CameraTransform;
	public Transform noRot;
	public Transform localListener;
	public float ScrollSpeed;
	public const float CamSpeed = 9f,
		CameraMaxY = 150f,
		MinCamSpeed = 6f;
	public static Transform Listener;
	/// <summary>
	/// Backing field for TravelTarget; write it through the property so the x/z clamp applies.
	/// </summary>
	private static Vector3 travelTarget;
	private static CamState State = CamState.Chillin;
	public static Vector3 CameraPosition {get { return CameraTransform.position; } }
	/// <summary>
	/// The setter keeps x and z in [200, 800]; for example, x = 950 becomes 800 and z = 120 becomes
	/// 200. Height is clamped separately in Update.
	/// </summary>
	private static Vector3 TravelTarget {
		get {
			return travelTarget;
		}
		set {
			value.x = Mathf.Min(800, value.x);
			value.z = Mathf.Min(800, value.z);
			
			value.x = Mathf.Max(200,value.x);
			value.z = Mathf.Max(200,value.z);
			travelTarget = value;
		}
	}

	void Start () {
		CameraTransform = transform;
		TravelTarget = transform.position;
		Listener = localListener;
	}
	
	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		Ray forwardRay = new Ray(CameraPosition, CameraTransform.forward);
		// Casts 500 units along the view direction, hitting only TerrainLayer, so the listener
		// follows the ground at screen centre.
		if(Physics.Raycast(forwardRay, out hit, 500, 1 << LayerMask.NameToLayer("TerrainLayer"))) {
			localListener.position = hit.point;
		}
		// Scrolling back raises the target and scrolling forward lowers it, each by ScrollSpeed.
		if(Input.GetAxis("Mouse ScrollWheel") < 0) {
			TravelTarget += Vector3.up * ScrollSpeed;
			State = CamState.Traveling;
			}
		
		if(Input.GetAxis("Mouse ScrollWheel") > 0) {
			TravelTarget += Vector3.down * ScrollSpeed;
			State = CamState.Traveling;
			}
		// Works on a copy because a component of a struct returned by a property cannot be
		// assigned directly.
		Vector3 travelTargTemp = TravelTarget;
		 
		if(travelTargTemp.y > CameraMaxY) {
			travelTargTemp.y = CameraMaxY;
		}
		// Height stays in [50, CameraMaxY]; writing the copy back also reapplies the x/z clamp.
		if(travelTargTemp.y < 50)
			travelTargTemp.y = 50;
		TravelTarget = travelTargTemp;
		
		// Pan and travel speed scale with height but never drop below MinCamSpeed: at y = 150 it
		// is 9 * 150 / 150 = 9, and at y = 50 it is 9 * 50 / 150 = 3, raised to 6.
		float currentCamSpeed = Mathf.Max(MinCamSpeed, CamSpeed * (transform.position.y / CameraMaxY));
				
		if(State == CamState.Focusing) {
			// Focusing eases at the fixed CamSpeed and returns to Chillin once within 2 units.
			// Traveling has no end condition and keeps easing toward the target.
			transform.position = Vector3.Lerp(transform.position, TravelTarget, Time.deltaTime * CamSpeed);
			if(Vector3.Distance(transform.position, TravelTarget) < 2f)
				State = CamState.Chillin;
		}
		else if (State == CamState.Traveling) {
			transform.position = Vector3.Lerp(transform.position, TravelTarget, Time.deltaTime * currentCamSpeed);
		}
		// Movement keys are ignored while chat input is active, so typing letters does not pan the
		// view.
		if(!GameChatBox.Typing)
			{
			if(Input.GetKey(KeyCode.W)) {
				TravelTarget += noRot.TransformDirection(Vector3.forward) * currentCamSpeed;
				State = CamState.Traveling;
				}
			if(Input.GetKey(KeyCode.A)) {
				TravelTarget += noRot.TransformDirection(Vector3.left) * currentCamSpeed;
				State = CamState.Traveling;
				}
			if(Input.GetKey(KeyCode.S)) {
				TravelTarget += noRot.TransformDirection(Vector3.back) * currentCamSpeed;
				State = CamState.Traveling;
				}
			if(Input.GetKey(KeyCode.D)) {
				TravelTarget += noRot.TransformDirection(Vector3.right) * currentCamSpeed;
				State = CamState.Traveling;
				}
			}
	}

	
	internal static void FocusPosition(Vector3 pos) {
		// Keeps the current height and sets the target 65 units toward -z from the point, so the
		// camera frames the point from that side.
		TravelTarget = new Vector3(pos.x, CameraTransform.position.y, pos.z - 65);
		State = CamState.Focusing;
	}
	
	
	
}
