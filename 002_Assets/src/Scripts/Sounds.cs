using UnityEngine;
using System;

[System.Serializable]
public class Sounds 
{	
	/// <summary>
	/// Shared by every Player method; only PlayerPlay and PlayerPlayOneShot check it for null
	/// before use.
	/// </summary>
	static AudioSource playerAudio;
	
	public static void SetPlayerAudio (AudioSource playerAudio)
	{
		Sounds.playerAudio = playerAudio;
	}
	
 	// Plays a random sound from the audioClip array
	public static SoundDesc PlayClipAtPoint (Vector3 position, SoundDesc[] soundDescs)
	{
		// The int Range excludes its upper bound, so any index is valid; an empty array throws.
		SoundDesc sd = soundDescs[UnityEngine.Random.Range(0, soundDescs.Length)];
		PlayClipAtPoint (position, sd);
		return sd;
	}
	
	// Plays a sound at a certain location and returns the Audiosource attached to it.
 	public static AudioSource PlayClipAtPoint (Vector3 position, SoundDesc soundDesc)
 	{
		if (soundDesc.clip )
		{
	  		var go = new GameObject ("One shot audio");
	  		go.transform.position = position;
	  		var source = (AudioSource)go.AddComponent (typeof(AudioSource));
	  		source.clip = soundDesc.clip;
			source.volume = soundDesc.volume;
			source.rolloffFactor = soundDesc.rollofFactor;
	  		source.Play ();
			// The object is destroyed once the clip ends, so the returned source is only usable
			// until then.
			UnityEngine.Object.Destroy (go, soundDesc.clip.length);
			return source;
 		}
		else
		{
			if (soundDesc.volume > 0 && Application.isEditor)	// not finding a sound when the volume==0 can happen in a build
				throw new System.Exception ("clip not found!");
			return null;
		}
 	}
	
	public static void PlayerPlayOneShot (SoundDesc[] soundDescs)
	{
		PlayerPlayOneShot (soundDescs[UnityEngine.Random.Range(0, soundDescs.Length)]);
	}
	
	public static void PlayerPlayOneShot (SoundDesc soundDesc)
	{
		if (soundDesc.clip  && playerAudio)
			playerAudio.PlayOneShot (soundDesc.clip, soundDesc.volume);
		else
		{
			if (soundDesc.volume > 0 && Application.isEditor)	// not finding a sound when the volume==0 can happen in a build
				throw new System.Exception ("clip not found!");
		}
	}
	
	public static void PlayerPlay (SoundDesc[] soundDescs)
	{
		PlayerPlay (soundDescs[UnityEngine.Random.Range(0, soundDescs.Length)]);
	}
	
	public static void PlayerPlay (SoundDesc soundDesc)
	{
		var clip = soundDesc.clip;
		if (clip  && playerAudio) 
		{
			playerAudio.clip = clip; 
			playerAudio.loop = false;
			playerAudio.volume = soundDesc.volume;
			playerAudio.Play();
		}
		else
		{
			// Unlike PlayerPlayOneShot, a missing player source never throws here.
			if (soundDesc.volume > 0 && Application.isEditor && playerAudio)	// not finding a sound when the volume==0 can happen in a build
				throw new System.Exception ("clip not found!");
		}
	}
	
	/// <summary>
	/// offset is a fraction of the clip length: 0.5 on a 2 s clip seeks to 0.99 s; negative results
	/// clamp to 0.
	/// </summary>
	public static void PlayerSetPlayOffset (float offset)
	{
		// retrieved the current clip from the audio source
		if (playerAudio.clip)
			playerAudio.time = Mathf.Max (offset * playerAudio.clip.length - 0.01f, 0); 	// has to be a bit before the end of the looping clip or it won't play a length of more that the 2 seconds
	}
	
	public static void PlayerPlayLooped (SoundDesc soundDesc)
	{
		var clip = soundDesc.clip;
		// Calling again with the current clip does not restart it.
		if (clip && playerAudio.clip != clip)
		{ 
			playerAudio.clip = clip; 
			playerAudio.loop = true;
			playerAudio.Play();
		}
	}
	
	public static bool PlayerIsPlaying ()
	{
		return playerAudio.isPlaying;
	}

	public static bool PlayerIsPlaying (SoundDesc soundDesc)
	{
		bool isPlaying = playerAudio.isPlaying;
		if (isPlaying)
		{
			isPlaying = soundDesc.clip == playerAudio.clip;
		}
		return isPlaying;
	}
	
	public static bool PlayerIsLooped ()
	{
		return playerAudio.loop;
	}
	
	public static void PlayerStopIfLooped ()
	{
		if (playerAudio.isPlaying && playerAudio.loop)
			playerAudio.Stop();
	}
	

}
