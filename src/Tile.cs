using UnityEngine;

/// <summary>
/// One tile slot of the board: its place in half-tile steps (X, Y) and layer (Z), its face, and whether it
/// is still on the board. The sprite name tells the face and the state, e.g. "tile-bamboo3-selected".
/// </summary>
public class Tile : MonoBehaviour
{
	public static Color COLOR_LOCKED = new Color(0.6f, 0.6f, 0.6f, 1f);

	public int Slot;
	public int X;
	public int Y;
	public int Z;
	public string Face = string.Empty;
	public bool IsOnBoard;
	public bool IsSelected;
	public bool IsHint;

	private tk2dBaseSprite sprite;

	public void Setup(int slot, int x, int y, int z)
	{
		Slot = slot;
		X = x;
		Y = y;
		Z = z;
		IsOnBoard = true;
		IsSelected = false;
		IsHint = false;
		gameObject.name = "Tile-" + slot.ToString().PadLeft(3, '0');
		// Higher layers sit up and to the left, nearer the camera
		transform.localPosition = new Vector3(x * 20 - z * 4, -y * 26 + z * 4, -z - y * 0.01f);
		sprite = GetComponent<tk2dBaseSprite>();
		tk2dUIItem item = GetComponent<tk2dUIItem>();
		item.sendMessageTarget = gameObject;
		item.SendMessageOnClickMethodName = "ButtonTile";
	}

	public void UpdateSprite(bool darken)
	{
		sprite.SetSprite(SceneMain.Instance.SpriteCollectionTileset, "tile-" + Face + (IsSelected ? "-selected" : (IsHint ? "-hint" : string.Empty)));
		sprite.color = darken ? COLOR_LOCKED : Color.white;
	}

	private void ButtonTile()
	{
		SceneMain.Instance.TheBoard.TileClicked(this);
	}
}
