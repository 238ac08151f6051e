using UnityEngine;

/// <summary>
/// The sound effects; SceneMain.PlaySoundClip plays them on this object's AudioSource.
/// </summary>
public class SoundCore : MonoBehaviour
{
	public AudioClip SoundBuy;
	public AudioClip SoundGotStar;
	public AudioClip SoundTileMatch;
}
