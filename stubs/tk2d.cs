// Plain stand-in for 2D Toolkit (tk2d): sprites, text meshes, camera and UI controls keep the names and values
// they are given (nothing is drawn); a UI item is clicked by the host through SimulateClick.
using System;
using UnityEngine;

public static class tk2dSystem
{
	public static string CurrentPlatform = string.Empty;
}

// A sprite collection: a blank placeholder that carries its name (art is not shipped).
public class tk2dSpriteCollectionData : UnityEngine.Object
{
}

public class tk2dSpriteCollectionSize
{
}

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { MiddleCenter = 4 }

	// The name of the sprite shown and the collection it is drawn from (host: show).
	public string CurrentSpriteName = string.Empty;
	public tk2dSpriteCollectionData Collection;
	[SerializeField] private Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public void SetSprite(string name)
	{
		CurrentSpriteName = name;
	}

	public void SetSprite(tk2dSpriteCollectionData collection, string name)
	{
		Collection = collection;
		CurrentSpriteName = name;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
	public Texture texture;

	public void Create(tk2dSpriteCollectionSize size, Texture tex, tk2dBaseSprite.Anchor anchor)
	{
		spriteCollectionSize = size;
		texture = tex;
		this.anchor = anchor;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public int maxChars = 255;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	// What the screen shows since the last Commit (host: show).
	public string ShownText = string.Empty;
	[SerializeField] private Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Color colorCommit
	{
		get { return color; }
		set { color = value; Commit(); }
	}

	public void Commit()
	{
		ShownText = text == null ? string.Empty : text.Length > maxChars ? text.Substring(0, Math.Max(maxChars, 0)) : text;
	}
}

public class tk2dCameraResolutionOverride
{
	public enum AutoScaleMode { None, FitHeight = 2, ClosestMultipleOfTwo = 5 }

	public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraResolutionOverride[] resolutionOverride = { new tk2dCameraResolutionOverride() };

	public Rect ScreenExtents
	{
		get { return new Rect(0, 0, Screen.width, Screen.height); }
	}
}

public class tk2dUIAudioManager : MonoBehaviour
{
	private static tk2dUIAudioManager instance;
	public AudioSource audioSrc;

	public static tk2dUIAudioManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
				instance.audioSrc = instance.gameObject.AddComponent<AudioSource>();
			}
			return instance;
		}
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = string.Empty;
	public Transform[] editorIgnoreBounds = new Transform[0];
	public Transform[] editorExtraBounds = new Transform[0];

	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnReleaseUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;

	public void UpdateParent()
	{
	}

	/// <summary>
	/// Host: a press and release on the item. An item that is not active in the hierarchy cannot be
	/// clicked and returns false.
	/// </summary>
	public bool SimulateClick()
	{
		if (!gameObject.activeInHierarchy) return false;
		// the click comes before the release: the game's list rows count a release with no click as a click
		OnDownUIItem?.Invoke(this);
		OnClickUIItem?.Invoke(this);
		OnReleaseUIItem?.Invoke(this);
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

public class tk2dUIToggleControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public event Action<tk2dUIToggleControl> OnToggle;
	[SerializeField] private bool isOn;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			OnToggle?.Invoke(this);
		}
	}

	private void OnEnable()
	{
		if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null) uiItem.OnClickUIItem += Clicked;
	}

	private void OnDisable()
	{
		if (uiItem != null) uiItem.OnClickUIItem -= Clicked;
	}

	private void Clicked(tk2dUIItem item)
	{
		IsOn = !IsOn;
	}
}

/// <summary>
/// Radio buttons: exactly one of toggleBtns is on once SelectedIndex is set.
/// </summary>
public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	public tk2dUIToggleControl[] toggleBtns = new tk2dUIToggleControl[0];
	[SerializeField] private int selectedIndex = -1;

	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			if (value < 0 || value >= toggleBtns.Length || value == selectedIndex) return;
			selectedIndex = value;
			for (int i = 0; i < toggleBtns.Length; i++) toggleBtns[i].IsOn = i == value;
		}
	}

	private void OnEnable()
	{
		foreach (tk2dUIToggleControl t in toggleBtns) t.OnToggle += Toggled;
	}

	private void OnDisable()
	{
		foreach (tk2dUIToggleControl t in toggleBtns) t.OnToggle -= Toggled;
	}

	private void Toggled(tk2dUIToggleControl t)
	{
		int i = Array.IndexOf(toggleBtns, t);
		if (t.IsOn) SelectedIndex = i;
		else if (i == selectedIndex) t.IsOn = true;
	}
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public float WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 0.1f;
	public event Action<tk2dUIScrollbar> OnScroll;
	[SerializeField] private float value;

	/// <summary>
	/// 0 to 1. A change raises OnScroll (host: scroll).
	/// </summary>
	public float Value
	{
		get { return value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == this.value) return;
			this.value = v;
			OnScroll?.Invoke(this);
		}
	}
}

/// <summary>
/// Value 0 to 1 places contentContainer at local y = Value * (ContentLength - VisibleAreaLength).
/// A released swipe keeps sliding and slows down.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public static tk2dUIScrollableArea ActiveSwipeList;
	public GameObject contentContainer;
	public float ContentLength;
	public float VisibleAreaLength;
	public bool isSwipeScrollingInProgress;
	public float swipeCurrVelocity;
	private bool sliding;
	[SerializeField] private float value;

	public float Value
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp01(value);
			if (contentContainer != null)
			{
				Vector3 p = contentContainer.transform.localPosition;
				contentContainer.transform.localPosition = new Vector3(p.x, this.value * Range(), p.z);
			}
		}
	}

	private float Range()
	{
		return Mathf.Max(ContentLength - VisibleAreaLength, 0);
	}

	public void UpdateScrollbarPosition()
	{
		value = Range() > 0 && contentContainer != null ? Mathf.Clamp01(contentContainer.transform.localPosition.y / Range()) : 0;
	}

	public void BackgroundButtonDown()
	{
		sliding = false;
	}

	public void BackgroundButtonRelease()
	{
		sliding = isSwipeScrollingInProgress;
		isSwipeScrollingInProgress = false;
	}

	private void Update()
	{
		if (!sliding) return;
		// The velocity is in units per 1/60 s and loses a tenth of itself each such step.
		float steps = Time.deltaTime * 60f;
		if (Range() > 0) Value += swipeCurrVelocity * steps / Range();
		swipeCurrVelocity *= Mathf.Pow(0.9f, steps);
		if (Mathf.Abs(swipeCurrVelocity) < 0.5f || Range() <= 0)
		{
			swipeCurrVelocity = 0;
			sliding = false;
		}
	}
}

/// <summary>
/// A one-line text field. SetFocus makes it the Focused input, which the host types into through
/// Text. The text shows on inputLabel.
/// </summary>
public class tk2dUITextInput : MonoBehaviour
{
	public static tk2dUITextInput Focused;
	public tk2dTextMesh inputLabel;
	public GameObject cursor;
	public int maxCharacterLength = 30;
	public bool isSelected;
	[SerializeField] protected string text = string.Empty;

	public virtual string Text
	{
		get { return text; }
		set
		{
			if (text == value) return;
			text = value.Length > maxCharacterLength ? value.Substring(0, maxCharacterLength) : value;
			FormatTextForDisplay(text);
			if (isSelected) SetCursorPosition();
		}
	}

	public void SetFocus()
	{
		isSelected = true;
		Focused = this;
		if (cursor != null)
		{
			cursor.SetActive(true);
			SetCursorPosition();
		}
	}

	public virtual void SetCursorPosition()
	{
	}

	protected void FormatTextForDisplay(string modifiedText)
	{
		if (inputLabel == null) return;
		inputLabel.text = modifiedText;
		inputLabel.Commit();
	}

	private void OnDisable()
	{
		if (Focused == this) Focused = null;
	}
}
