using UnityEngine;

/// <summary>
/// Keeps its object at a point of the game camera's screen (anchor) plus anchorOffset; a
/// tk2dSlicedSprite on it is sized to the screen less slicedSpriteSubtractDimensions. Listed in
/// Globals.ListGuiAnchor while it lives, so a resized window can place it again.
/// </summary>
public class GuiAnchor : MonoBehaviour
{
	public TextAnchor anchor = TextAnchor.UpperLeft;
	public Vector2 anchorOffset = Vector2.zero;
	public Vector2 slicedSpriteSubtractDimensions = Vector2.zero;

	private void Awake()
	{
		Globals.ListGuiAnchor.Add(this);
	}

	private void Start()
	{
		Setup();
	}

	private void OnDestroy()
	{
		Globals.ListGuiAnchor.Remove(this);
	}

	public void Setup()
	{
		tk2dCamera theCamera = SceneMain.Instance.tk2dCameraGame;
		Rect extents = theCamera.ScreenExtents;
		// TextAnchor runs Upper, Middle, Lower rows of Left, Center, Right.
		int column = (int)anchor % 3;
		int row = (int)anchor / 3;
		Vector3 position = theCamera.transform.position;

		position.x += extents.x + extents.width * column * 0.5f + anchorOffset.x;
		position.y += extents.y + extents.height * (2 - row) * 0.5f + anchorOffset.y;
		position.z = transform.position.z;
		transform.position = position;

		tk2dSlicedSprite slicedSprite = GetComponent<tk2dSlicedSprite>();
		if (slicedSprite != null)
			slicedSprite.dimensions = new Vector2(extents.width, extents.height) - slicedSpriteSubtractDimensions;
	}
}
