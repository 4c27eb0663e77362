/*
 * Switches a set of lights between an on phase lasting BlinkTime and an off phase lasting
 * RestTime, looping for as long as the component runs.
 */
using UnityEngine;

public class LightBlinker : MonoBehaviour {
	
	public Light[] LightsToBlink;
	
	public float BlinkTime;
	public float RestTime;
	public float TimeUntilNextState;
	
	private BlinkState State;
	
	private enum BlinkState {
		Blinking, Resting
	}
	
	/// <summary>
	/// Start does not change the lights, so they keep their scene state until the first switch.
	/// </summary>
	void Start () {
		State = BlinkState.Blinking;
		TimeUntilNextState = BlinkTime;
	}
	
	void Update () {
		TimeUntilNextState -= Time.deltaTime;
		
		if(TimeUntilNextState <= 0) {
			// Flip the phase, then load that phase's length. Example: BlinkTime 0.2 and RestTime 1
			// give lights on for 0.2 s, then off for 1 s.
			State = State == BlinkState.Blinking ? BlinkState.Resting : BlinkState.Blinking;
			TimeUntilNextState = State == BlinkState.Blinking ? BlinkTime : RestTime;
			for(int i = 0; i < LightsToBlink.Length; i++)
				LightsToBlink[i].enabled = State == BlinkState.Blinking ? true : false;	
		}
	}
}
