using PathologicalGames;
using UnityEngine;

/// <summary>
/// A very simple example of responding and acting upon nothing being detected 
/// for this TargetTracker.
/// </summary>
public class DemoAreaTargetTrackerOnNotDetected: MonoBehaviour

{
	protected TargetTracker tracker;

	protected void Awake()
	{
		// Null when no TargetTracker is on this object; OnEnable and OnDisable then do nothing.
		tracker = (TargetTracker)GetComponent(typeof(TargetTracker));
	}
	
	protected void OnEnable()
	{
		if (tracker != null)
		{
			// Registration is paired with removal in OnDisable, so the tracker never calls this
			// while disabled.
			tracker.AddOnNotDetectedDelegate(this.OnNotDetected);
		}
	}
	
	protected void OnDisable()
	{
		if (tracker != null)
		{
			tracker.RemoveOnNotDetectedDelegate(this.OnNotDetected);
		}
	}

	protected void OnNotDetected(TargetTracker source, Target target)
	{
		UnityEngine.Debug.Log(string.Format(
			"OnNotDetected triggered for tracker '{0}' by target '{1}'.",
				source,target)
			);
	}
}
