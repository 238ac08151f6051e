/*
 * Downloads an image from url and builds the required sprite component from it, retrying once
 * after 0.2 s on error. isDone turns true only after a request that returns no error, and the
 * texture is destroyed together with the component.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(tk2dSpriteFromTexture))]
public class NorvitiaDownloadTexture : MonoBehaviour
{
	public string url = string.Empty;
	private bool _isDone;
	private Texture2D mTex;

	public bool isDone
	{
		get { return _isDone; }
	}

	public void DownloadTexture()
	{
		StartCoroutine(DownloadTextureWithRetry(1));
	}

	private IEnumerator DownloadTextureWithRetry(int retryCounter)
	{
		_isDone = false;
		WWW www = new WWW(url.Trim());
		yield return www;
		if (www.error == null)
		{
			mTex = www.texture;
			if (mTex != null)
			{
				tk2dSpriteFromTexture sprite = GetComponent<tk2dSpriteFromTexture>();
				sprite.Create(sprite.spriteCollectionSize, mTex, sprite.anchor);
			}
		}
		else
		{
			// The counter starts at 1, so one retry runs with count 2 before the error is logged.
			// The retry is a new coroutine, and this one ends after disposing its request.
			if (retryCounter < 2)
			{
				Globals.Log("Retrying image download");
				yield return new WaitForSeconds(0.2f);
				retryCounter++;
				StartCoroutine(DownloadTextureWithRetry(retryCounter));
			}
			else
			{
				Globals.Log("Error downloading image: " + url + ". Message: " + www.error);
			}

			www.Dispose();
			yield break;
		}

		www.Dispose();
		_isDone = true;
	}

	void OnDestroy()
	{
		if (mTex != null)
		{
			Destroy(mTex);
		}
	}
}
