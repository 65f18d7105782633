using UnityEngine;

/// <summary>
/// Holds the scene's clips, one SoundObject each, and plays them by index.
/// </summary>
public class BaseSoundController : MonoBehaviour {

	public static BaseSoundController Instance;
	public AudioClip[] GameSounds;
	public float volume = 1f;
	private SoundObject[] soundObjects;

	void Awake ()
	{
		Instance = this;
		soundObjects = new SoundObject[GameSounds.Length];
		for (int i = 0; i < GameSounds.Length; i++)
			soundObjects[i] = new SoundObject (GameSounds[i], GameSounds[i].name, volume);
	}

	public void PlaySoundByIndex (int anIndex, Vector3 aPosition)
	{
		soundObjects[anIndex].PlaySound (aPosition);
	}
}
