using UnityEngine;

public class ImpactSound : MonoBehaviour {

	public SoundCollection   collection; //null is fine too!
	
	public string[] soundNames; //no names, no sound!
	
	public float minMagnitude; //at this magnitude, the clip will play at minVolume
	public float maxMagnitude; //at this magnitude, the clip will play at maxVolume
	public float minVolume;
	public float maxVolume;
	
	protected Rigidbody             _rigidbody;
	
	
	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();

	}


	void OnCollisionEnter(Collision c)
	{
		// An empty soundNames array means the collision stays silent. A null array would throw
		// here.
		if(soundNames.Length == 0)
			return;

		float impactForce = Vector3.Magnitude(c.relativeVelocity);

		// Hits with a relative speed below 4 play nothing, whatever minMagnitude is set to.
		if(impactForce < 4f)
			return;

		float vol = 1.0f;
		// Interpolation happens only when both ranges are increasing; otherwise the volume stays
		// at 1. For example, with magnitudes 4..14, volumes 0.2..1 and an impact of 9, t is 0.5
		// and vol is 0.6.
		if(maxMagnitude > minMagnitude && maxVolume > minVolume)
		{
			float t = Mathf.Clamp((impactForce - minMagnitude)/(maxMagnitude - minMagnitude),0.0f,1.0f);
			vol     = Mathf.Lerp(minVolume,maxVolume,t);
		}

		//play the sound
		if(collection != null)
			collection.PlaySound(soundNames[Random.Range(0,soundNames.Length)],false,0f,1.0f,0f,true,vol);
		else
			SFXManager.PlaySound(soundNames[Random.Range(0,soundNames.Length)],false,0f,1.0f,0f,true,vol);

		//camera rumble
		CameraShake.Shake(new Vector2(0.05f,0.05f),0.1f,false);
	}
}
