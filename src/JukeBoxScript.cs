/*
 * Keeps one music player alive across scene loads and exposes it through the static instance so
 * other scripts can play or pause it.
 */
using UnityEngine;

[System.Serializable]
public class JukeBoxScript : MonoBehaviour {
	[System.NonSerialized]
	public
	static JukeBoxScript instance;
	
	public static JukeBoxScript GetInstance()
	{
		return instance;
	}
	
	public virtual void Awake()
	{
		if(instance!=null && instance!=this)
		{
			Destroy(gameObject);
		}
		else
		{
			instance=this;
			DontDestroyOnLoad(gameObject);
		}
		
	}
	
	
	
	public virtual void Play()
	{
		// Skipping Play while the track is already playing keeps repeated calls, such as each menu
		// Awake, from restarting it.
		if(!audio.isPlaying)
				audio.Play();
	}
	
	public virtual void Pause()
	{
		audio.Pause();
	}
}
