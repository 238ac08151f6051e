using UnityEngine;

/// <summary>
/// Loops the music on this object's AudioSource at the music volume.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
	public AudioClip Music;

	private void Start()
	{
		audio.clip = Music;
		audio.loop = true;
		UpdateVolume();
		audio.Play();
	}

	public void UpdateVolume()
	{
		audio.volume = Globals.TheOptions.MusicVolume;
	}
}
