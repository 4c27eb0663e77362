/*
 * Pulses the intensity of several lights, rising and falling between a minimum and a maximum at
 * FlashSpeed units per second.
 */
using UnityEngine;

public class LightFlasher : MonoBehaviour {
	
	public Light[] Lights;
	
	public float LightMinimumIntensity;
	public float LightMaximumIntensity;
	private bool CoolingOff;
	public float FlashSpeed;
	
	void Update () {
		for(int i = 0; i < Lights.Length; i++) {
			if(CoolingOff)
				Lights[i].intensity -= Time.deltaTime * FlashSpeed;
			else
				Lights[i].intensity += Time.deltaTime * FlashSpeed;
		}
		
		// Direction follows Lights[0] alone; every light moves by the same amount each frame, so
		// lights that start at other intensities stay offset from it.
		if(CoolingOff && Lights[0].intensity <= LightMinimumIntensity)
			CoolingOff = false;
		else if(!CoolingOff && Lights[0].intensity >= LightMaximumIntensity) 
			CoolingOff = true;
	}
}
