// The host's typed commands: what a player does (click, type, keys, scroll), a web page's messages (send),
// time passing (wait) and what the screen shows (show).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public class Commands
{
	public const float FRAME = 1f / 30f;

	/// <summary>
	/// wait runs its frames in real time (so that downloads can finish meanwhile); tests may turn it off.
	/// </summary>
	public bool RealTime = true;

	/// <summary>
	/// Runs one command line and the second of frames it causes; returns what it has to say (errors, show).
	/// </summary>
	public string Run(string line)
	{
		string[] w = line.Trim().Split(new char[] { ' ' }, 2);
		string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
		string[] args = arg.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string error = null;
		GameObject g = null;
		float value = 0;
		switch (w[0])
		{
		case "":
			return string.Empty;
		case "click":
			g = Find(arg, out error);
			tk2dUIItem item = g == null ? null : g.GetComponent<tk2dUIItem>();
			if (g != null && item == null)
				error = arg + " is no button";
			else if (item != null && !item.SimulateClick())
				error = arg + " is not active";
			break;
		case "send":
			g = args.Length < 2 ? null : Find(args[0], out error);
			if (g == null)
				return error ?? "usage: send PATH METHOD [ARG]";
			error = Send(g, args[1], args.Length > 2 ? args[2] : null);
			break;
		case "type":
			if (!tk2dUITextInput.Focused)
				return "no text input has the focus";
			tk2dUITextInput.Focused.Text += arg;
			break;
		case "key":
			KeyCode key;
			if (arg.Length == 0 || char.IsDigit(arg[0]) || !Enum.TryParse(arg, true, out key))
				return "unknown key " + arg;
			Input.PressKey(key);
			break;
		case "scroll":
			g = args.Length < 2 ? null : Find(args[0], out error);
			if (g == null || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return error ?? "usage: scroll PATH VALUE";
			if (!g.activeInHierarchy)
				error = args[0] + " is not active";
			else if (g.GetComponent<tk2dUIScrollbar>() != null)
				g.GetComponent<tk2dUIScrollbar>().Value = value;
			else if (g.GetComponent<tk2dUIScrollableArea>() != null)
				g.GetComponent<tk2dUIScrollableArea>().Value = value;
			else
				error = args[0] + " is no scrollbar";
			break;
		case "wait":
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return "usage: wait SECONDS";
			Frames(value, RealTime);
			return string.Empty;
		case "show":
			if (arg.Length == 0)
				return Show(null);
			g = Find(arg, out error);
			return g == null ? error : Show(g.transform);
		case "quit":
			Application.Quit();
			return string.Empty;
		default:
			return "unknown command " + w[0] + " (click, send, type, key, scroll, wait, show, quit)";
		}
		if (error != null)
			return error;
		Frames(1, false);
		return string.Empty;
	}

	/// <summary>
	/// Runs frames of 1/30 s for the given game time (until the game quits); in real time if asked.
	/// </summary>
	public static void Frames(float seconds, bool realTime)
	{
		for (int i = (int)Math.Round(seconds / FRAME); i > 0 && !Application.Quitting; i--)
		{
			Engine.RunFrame(FRAME);
			if (realTime)
				Thread.Sleep((int)(FRAME * 1000));
		}
	}

	// a message as a web page sends one: to the platform's script, the page's partner (e.g. Kongregate's reply to
	// OnKongregateAPILoaded), on an active object; the game's other scripts take no messages from outside
	static string Send(GameObject g, string method, string arg)
	{
		foreach (NorvitiaPlatformMonobehaviour b in g.GetComponents<NorvitiaPlatformMonobehaviour>())
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
					if (m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1))
					{
						if (!g.activeInHierarchy)
							return g.name + " is not active";
						object value;
						try
						{
							value = arg == null ? null : Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
						}
						catch (Exception)
						{
							return "bad argument " + arg;
						}
						g.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
						return null;
					}
		return "no method " + method + (arg == null ? "()" : "(ARG)") + " on " + g.name;
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static void All(Transform t, List<GameObject> list)
	{
		list.Add(t.gameObject);
		foreach (Transform k in t)
			All(k, list);
	}

	// the object named as the last part, under objects named as the others (in order, not necessarily next)
	static bool Fits(Transform t, string[] path, int i)
	{
		if (t == null || i < 0)
			return i < 0;
		return t.name == path[i] ? Fits(t.parent, path, i - 1) : i < path.Length - 1 && Fits(t.parent, path, i);
	}

	/// <summary>
	/// PATH: an object's name or names along its slash path (e.g. PanelRightBoards/Item-000); active objects are preferred, and a PATH that still
	/// fits several objects is refused.
	/// </summary>
	public static GameObject Find(string path, out string error)
	{
		List<GameObject> all = new List<GameObject>();
		foreach (GameObject r in Engine.RootObjects)
			All(r.transform, all);
		string[] p = path.Split('/');
		List<GameObject> found = all.FindAll(g => Fits(g.transform, p, p.Length - 1));
		if (found.Exists(g => g.activeInHierarchy))
			found = found.FindAll(g => g.activeInHierarchy);
		error = found.Count == 1 ? null : found.Count == 0 ? "no object " + path : path + " fits several: " + string.Join(", ", found.ConvertAll(g => PathOf(g.transform)));
		return error == null ? found[0] : null;
	}

	/// <summary>
	/// What the screen shows under root (or the whole scene): the active objects that show something, indented as
	/// the hierarchy: "text", &lt;sprite&gt;, [button], [x]/[ ] toggles, =scroll value, [input], texture, music.
	/// </summary>
	public static string Show(Transform root)
	{
		StringBuilder sb = new StringBuilder();
		if (root != null)
			Show(root, string.Empty, sb);
		else
			foreach (GameObject r in Engine.RootObjects)
				Show(r.transform, string.Empty, sb);
		return sb.ToString().TrimEnd('\n');
	}

	static void Show(Transform t, string indent, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		StringBuilder kids = new StringBuilder();
		foreach (Transform k in t)
			Show(k, indent + "  ", kids);
		string d = Describe(t.gameObject);
		if (d.Length > 0 || kids.Length > 0)
			sb.Append(indent).Append(t.name).Append(d).Append('\n').Append(kids);
	}

	// a colour other than white, as #rrggbb[aa]
	static string Tint(Color c)
	{
		Color32 c32 = c;
		return c == Color.white ? string.Empty : " #" + c32.r.ToString("x2") + c32.g.ToString("x2") + c32.b.ToString("x2") + (c32.a < 255 ? c32.a.ToString("x2") : string.Empty);
	}

	// the collection a sprite is drawn from, as "NAME/", unless it is the main scene's own
	static string Collection(tk2dBaseSprite sprite)
	{
		return sprite.Collection && sprite.Collection != SceneMain.Instance.SpriteCollectionMain ? sprite.Collection.name + "/" : string.Empty;
	}

	static string Describe(GameObject g)
	{
		StringBuilder s = new StringBuilder();
		foreach (Component c in g.GetComponents<Component>())
		{
			tk2dTextMesh text = c as tk2dTextMesh;
			tk2dBaseSprite sprite = c as tk2dBaseSprite;
			Renderer renderer = c as Renderer;
			AudioSource audio = c as AudioSource;
			if (text != null && text.ShownText.Length > 0 && text.color.a > 0)
				s.Append(" \"").Append(text.ShownText.Replace("\n", "\\n")).Append('"');
			else if (sprite != null && sprite.color.a > 0)
				s.Append(" <").Append(Collection(sprite)).Append(sprite.CurrentSpriteName.Length > 0 ? sprite.CurrentSpriteName : "sprite").Append(Tint(sprite.color)).Append('>');
			else if (c is tk2dUIToggleControl)
				s.Append(((tk2dUIToggleControl)c).IsOn ? " [x]" : " [ ]");
			else if (c is tk2dUIItem && g.GetComponent<tk2dUIToggleControl>() == null)
				s.Append(" [button]");
			else if (c is tk2dUIScrollbar)
				s.Append(" =").Append(((tk2dUIScrollbar)c).Value.ToString("0.00", CultureInfo.InvariantCulture));
			else if (c is tk2dUITextInput)
				s.Append(" [input]");
			else if (renderer != null && renderer.material != null && renderer.material.mainTexture != null)
				s.Append(" texture ").Append(Globals.ExtractWwwFilename(renderer.material.mainTexture.name));
			else if (audio != null && audio.isPlaying)
				s.Append(" (playing ").Append(audio.clip.name).Append(' ').Append(audio.volume.ToString("0.00", CultureInfo.InvariantCulture)).Append(')');
			else if (c is SceneLoad)
			{
				// portal logos are drawn by OnGUI, which records nothing: the logo in hand is the one shown
				Texture logo = typeof(SceneLoad).GetField("currentLogo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c) as Texture;
				if (logo)
					s.Append(" logo ").Append(Globals.ExtractWwwFilename(logo.name));
			}
		}
		return s.ToString();
	}
}
