/*
 * Wraps a clip in a new GameObject with an AudioSource that does not play on creation.
 */
using UnityEngine;
[AddComponentMenu("Base/Sound Controller")]
public class SoundObject {
	public UnityEngine.AudioSource source;
	public GameObject sourceGO;
	public Transform sourceTR;
	public AudioClip clip;
	public string name;
	public SoundObject(AudioClip aClip, string aName, float aVolume)
	{
		sourceGO = new GameObject("AudioSource_"+aName);
		sourceTR = sourceGO.transform;
		source = sourceGO.AddComponent<AudioSource>();
		source.name = "AudioSource_"+aName;
		source.playOnAwake = false;
		source.clip = aClip;
		source.volume = aVolume;
		clip = aClip;
		name = aName;
	}
	/// <summary>
	/// Moves the source object to the given position, then fires the clip as a one-shot, so
	/// repeated calls can overlap.
	/// </summary>
	public void PlaySound(Vector3 atPosition)
	{
		sourceTR.position = atPosition;
		source.PlayOneShot(clip);
	}
}
