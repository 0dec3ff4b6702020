/*
 * Camera for the placement view, which Update drives through flags between eased moves to two
 * poses and free movement. After DelayMovement seconds it eases toward StartPos for totaltime
 * seconds and then enables input-driven panning and forward motion. ToFixCamera eases to FixPos
 * with input off; ToFixMoveableCamera eases to StartPos with input on. All the easing phases share
 * TimeDelay, so each one resets it when it finishes.
 */
using UnityStandardAssets.CrossPlatformInput;
using System.Collections;
using UnityEngine;

public class PlacementCamera : MonoBehaviour
{

	private float MoveX;
	private float MoveY;
	private float tempMoveX;
	private float tempMoveY;
	private float ForwardX;
	private float tempForwardX;
	public float MoveSpeed = 1f;
	public float RotateSpeed = 1f;
	public float DampTime = 1f;
	//Limit of the camera
	public float xMinLimit;
	public float xMaxLimit;
	public float yMinLimit;
	public float yMaxLimit;
	public float zMinLimit;
	public float zMaxLimit;

	//For Smooth Transition
	private Transform Self;
	/// <summary>
	/// This starts true so the first ease-in waits until ChangeBoolAfterTime clears it.
	/// </summary>
	private bool Initialized = true;
	public Transform StartPos;
	public Transform FixPos;
	public float DelayMovement = 2f;
	public float TimeToReach = 0.75f;

	public float totaltime;
	private float TimeDelay;

	private bool startTransformation;

	private bool move = true;
	/// <summary>
	/// FixCamera starts true with move true, so from the first frame the block below also eases
	/// toward StartPos, sharing TimeDelay with the Initialized phase.
	/// </summary>
	private bool FixCamera = true;


	// Use this for initialization
	void Start ()
	{
		Self = GetComponent<Transform> ();
		StartCoroutine (ChangeBoolAfterTime(DelayMovement));
	}

	IEnumerator ChangeBoolAfterTime (float time)
	{
		yield return new WaitForSeconds (time);
		Initialized = false;
	}

	// Update is called once per frame
	void Update() {
		if (!Initialized) {
			if (TimeDelay < totaltime) {
				TimeDelay += Time.deltaTime;
				// With TimeToReach 0.75 at 60 fps, each frame closes about 1.25% of the remaining
				// gap, so the camera may still be short of StartPos when totaltime ends.
				this.Self.position = Vector3.Lerp (this.Self.position, StartPos.position, TimeToReach * Time.deltaTime);
				this.Self.rotation = Quaternion.Lerp (this.Self.rotation, StartPos.rotation, TimeToReach * Time.deltaTime);
			} else if (TimeDelay >= totaltime) {
				Initialized = true;
				startTransformation = true;
				TimeDelay = 0f;
			}
		}

		if (startTransformation) {
			// The Horizontal axis pans along world x and Vertical along world z. Vertical 3 moves
			// along the camera's own forward, and the clamp in MoveCamera only catches that step
			// on the next frame.
			tempMoveX = CrossPlatformInputManager.GetAxis ("Vertical") * MoveSpeed;
			tempMoveY = CrossPlatformInputManager.GetAxis ("Horizontal") * MoveSpeed;

			MoveX = Mathf.Lerp (MoveX, tempMoveX, DampTime * Time.deltaTime);
			MoveY = Mathf.Lerp (MoveY, tempMoveY, DampTime * Time.deltaTime);

			MoveCamera (MoveY, MoveX);

			tempForwardX = CrossPlatformInputManager.GetAxis ("Vertical 3") * MoveSpeed;
			ForwardX = Mathf.Lerp (ForwardX, tempForwardX, DampTime * Time.deltaTime);
			MoveForward (ForwardX);
		}

		if (FixCamera) {
			if (!move) {
				if (TimeDelay < totaltime) {
					TimeDelay += Time.deltaTime;
					this.Self.position = Vector3.Lerp (this.Self.position, FixPos.position, TimeToReach * Time.deltaTime);
					this.Self.rotation = Quaternion.Lerp (this.Self.rotation, FixPos.rotation, TimeToReach * Time.deltaTime);
				} else if (TimeDelay >= totaltime) {
					// Finishing here sets move to true, so the move block below still runs once in
					// this same frame and nudges the camera toward StartPos.
					move = true;
					TimeDelay = 0f;
					FixCamera = false;
				}
			}
			if (move) {
				if (TimeDelay < totaltime) {
					TimeDelay += Time.deltaTime;
					this.Self.position = Vector3.Lerp (this.Self.position, StartPos.position, TimeToReach * Time.deltaTime);
					this.Self.rotation = Quaternion.Lerp (this.Self.rotation, StartPos.rotation, TimeToReach * Time.deltaTime);
				} else if (TimeDelay >= totaltime) {
					move = false;
					TimeDelay = 0f;
					FixCamera = false;
				}
			}
		}
	}

	void MoveCamera (float x, float y)
	{
		Self.Translate (x * Time.deltaTime, 0, y * Time.deltaTime, Space.World);
		this.Self.position = new Vector3 (Mathf.Clamp(Self.position.x, xMinLimit, xMaxLimit), Mathf.Clamp(Self.position.y, yMinLimit, yMaxLimit), Mathf.Clamp(Self.position.z, zMinLimit, zMaxLimit));
	}

	void MoveForward(float x){
		Self.Translate(0  , 0, x * Time.deltaTime, Space.Self);
	}


	/// <summary>
	/// Turns off input and eases to FixPos. When that finishes, FixCamera clears.
	/// </summary>
	public void ToFixCamera(){
		FixCamera = true;
		move = false;
		Initialized = true;
		startTransformation = false;
		TimeDelay = 0f;
	}

	/// <summary>
	/// Eases back to StartPos while input stays active the whole time.
	/// </summary>
	public void ToFixMoveableCamera(){
		FixCamera = true;
		move = true;
		TimeDelay = 0f;
		Initialized = true;
		startTransformation = true;
	}

}
