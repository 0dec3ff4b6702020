/*
 * Drives a free-roaming camera from cross-platform axis input. For its first 2.5 seconds it eases
 * toward StartPos. On every frame it either shakes around the last steady position or smooths the
 * move and look axes and then translates within the limit box and rotates. CameraShake starts a
 * shake; when shakeDuration runs out, the camera snaps back to originalPos.
 */
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{

	public static CameraMovement Instance { get; private set;}

	private float MoveX, MoveY;
	private float tempMoveX, tempMoveY;
	private float LookX, LookY;
	private float tempLookX, tempLookY;
	public float MoveSpeed = 1f;
	public float RotateSpeed = 1f;
	public float DampTime = 3f;
	//Limit of the camera
	public float xMinLimit;
	public float xMaxLimit;
	public float yMinLimit;
	public float yMaxLimit;
	public float zMinLimit;
	public float zMaxLimit;

	//For Shaking
	public bool shaketrue;
	public float shakeDuration;
	private Vector3 originalPos;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;

	private Transform Self;
	private bool Initialized;
	public Transform StartPos;

	private float TimeDelay;


	/// <summary>
	/// Only the first camera to wake becomes Instance; later ones leave it unchanged.
	/// </summary>
	void Awake(){
		if (Instance != null) {
			return;
		}
		Instance = this;
	}


	// Use this for initialization
	void Start ()
	{
		Self = GetComponent<Transform> ();
	}



	void Update() {
		if (!Initialized) {
			// The input block below is not gated on Initialized, so input also applies during this
			// ease-in.
			if (TimeDelay < 2.5) {
				TimeDelay += Time.deltaTime;
				// A lerp factor of 2 * deltaTime closes a fraction of the remaining gap each frame
				// (about 3% at 60 fps), so the camera approaches StartPos without landing on it
				// exactly.
				this.Self.position = Vector3.Lerp (this.Self.position, StartPos.position, 2.0f * Time.deltaTime);
				this.Self.rotation = Quaternion.Lerp (this.Self.rotation, StartPos.rotation, 2.0f * Time.deltaTime);
			} else if (TimeDelay >= 2.5) {
				Initialized = true;
			}
		}
		if (shaketrue) {
			if (shakeDuration > 0) {
				// Each frame the camera is offset from originalPos by a random point within a
				// sphere of radius shakeAmount.
				Self.localPosition = originalPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
				shakeDuration -= Time.deltaTime * decreaseFactor;
			} else {
				// This resets the duration to 1 for the next shake; only the first shake uses the
				// inspector value.
				shakeDuration = 1;
				Self.localPosition = originalPos;
				shaketrue = false;
			}
		} else {
			tempMoveX = CrossPlatformInputManager.GetAxis ("Vertical 1") * MoveSpeed;
			tempMoveY = CrossPlatformInputManager.GetAxis ("Horizontal 1") * MoveSpeed;
			tempLookX = CrossPlatformInputManager.GetAxis ("Mouse X") * RotateSpeed;
			tempLookY = CrossPlatformInputManager.GetAxis ("Mouse Y") * RotateSpeed;


			// Lerping toward the raw axis values smooths starts and stops; a higher DampTime
			// responds faster.
			MoveX = Mathf.Lerp (MoveX, tempMoveX, DampTime * Time.deltaTime);
			MoveY = Mathf.Lerp (MoveY, tempMoveY, DampTime * Time.deltaTime);

			LookX = Mathf.Lerp (LookX, tempLookX, DampTime * Time.deltaTime);
			LookY = Mathf.Lerp (LookY, tempLookY, DampTime * Time.deltaTime);

			MoveCamera (MoveX, MoveY);
			RotateCamera (LookX, LookY);

			// This is recorded only on non-shaking frames, so a shake jitters around the position
			// from the last normal frame.
			originalPos = Self.localPosition;
		}
	}

	void MoveCamera (float x, float y)
	{
		// The Vertical axis moves along local z and Horizontal along local x; the clamp then pins
		// the world position inside the limit box.
		Self.Translate (y * Time.deltaTime, 0, x * Time.deltaTime,Space.Self);
		this.Self.position = new Vector3 (Mathf.Clamp(Self.position.x, xMinLimit, xMaxLimit), Mathf.Clamp(Self.position.y, yMinLimit, yMaxLimit), Mathf.Clamp(Self.position.z, zMinLimit, zMaxLimit));
	}

	void RotateCamera (float x, float y) {
		// Yaw turns about world up, so the horizon stays level, while pitch turns about the
		// camera's own x axis.
		Self.Rotate (0, x * Time.deltaTime, 0, Space.World);
		Self.Rotate (-y * Time.deltaTime, 0, 0, Space.Self);
	}

	public void CameraShake(){
		shaketrue = true;
	}
}
