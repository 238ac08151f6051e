// Stand-in for UnityEngine's assets, rendering, sound, GUI and networking (WWW, AssetBundle, Caching, Resources):
// rendering, sound and GUI drawing record names and values only; WWW does real HTTP and file reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperRight = 2, MiddleLeft, MiddleRight = 5, LowerLeft, LowerRight = 8 }
	public enum TextureFormat { DXT1 = 10 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public byte[] data;
		Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// This stub's LoadImage only stores the bytes and returns true for any non-null array,
		/// without decoding or resizing. Unity decodes PNG or JPG data, resizes the texture and
		/// returns false for data it cannot read.
		/// </summary>
		public bool LoadImage(byte[] bytes) { data = bytes; return bytes != null; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		Material() { }
	}

	public class AudioClip : Object { }
	public class TextAsset : Object
	{
		public string text;
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public Material material;
		public Bounds bounds;
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
	}
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		// orthographic mapping: screen centre is the camera position, pixelHeight spans 2 * orthographicSize
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = 2 * orthographicSize / pixelHeight;
			return transform.position + new Vector3((p.x - pixelWidth / 2f) * u, (p.y - pixelHeight / 2f) * u, p.z);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		/// <summary>
		/// The body is empty, so no clip plays, unlike Unity, which plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class GUIUtility
	{
		public static string systemCopyBuffer = "";
	}

	public class GUIContent
	{
		public string text = "";
	}

	public class TextEditor
	{
		public GUIContent content = new GUIContent();
		public void Paste() { content.text += GUIUtility.systemCopyBuffer; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(f))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) };
			if (type == typeof(Object) || type == typeof(TextAsset) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			// Any other asset type gives a named blank placeholder even when no such asset exists,
			// unlike Unity, which returns null for a missing asset.
			return Placeholder(Path.GetFileName(path), type);
		}
		// art is not shipped: an asset is a blank placeholder of its type that carries its name
		internal static Object Placeholder(string name, Type type)
		{
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}

	public class AssetBundle : Object
	{
		public byte[] bytes;
		public Object Load(string name, Type type) { return Resources.Placeholder(name, type); }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public static class Caching
	{
		internal static string Folder { get { return Path.Combine(Application.persistentDataPath, "Caching"); } }
		internal static string FileOf(string url, int version) { return Path.Combine(Folder, Uri.EscapeDataString(url) + "." + version); }
		public static bool IsVersionCached(string url, int version) { return File.Exists(FileOf(url, version)); }
		public static bool CleanCache()
		{
			if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
			return true;
		}
	}

	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW : IDisposable
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		Task task;
		byte[] data;
		string err;
		AssetBundle bundle;
		public string url;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) : this(url, form, null) { }
		WWW(string url, WWWForm form, string cache)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					if (cache != null && File.Exists(cache))
					{
						data = File.ReadAllBytes(cache);
						return;
					}
					if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) data = File.ReadAllBytes("/" + Uri.UnescapeDataString(url.Substring(5).TrimStart('/')));
					else
					{
						HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
						data = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode)
						{
							err = (int)r.StatusCode + " " + r.ReasonPhrase;
							return;
						}
					}
					if (cache != null)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(cache));
						File.WriteAllBytes(cache, data);
					}
				}
				catch (Exception e)
				{
					err = e.InnerException != null ? e.InnerException.Message : e.Message;
				}
			});
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, Caching.FileOf(url, version)); }

		byte[] Data { get { task.Wait(); return data; } }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Progress here is only 0 or 1, unlike Unity, which reports how much of the download is
		/// done.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
		public string error { get { task.Wait(); return err; } }
		public byte[] bytes { get { return Data ?? new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(1, 1) { name = url };
				t.LoadImage(Data);
				return t;
			}
		}
		public Texture2D textureNonReadable { get { return texture; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && error == null) bundle = new AssetBundle { name = url, bytes = Data };
				return bundle;
			}
		}
		/// <summary>
		/// This Dispose does nothing, unlike Unity's, which aborts the download.
		/// </summary>
		public void Dispose() { }
	}
}
