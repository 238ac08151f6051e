/*
 * A list row for one board that reports a tap to the board list as a selection of its BoardData. A
 * press records the time and position, a release within half a second stands in for a click when
 * none has run since the press, and the pointer must move less than MOVE_LENGTH, scaled to pixels,
 * on both axes.
 */
using UnityEngine;

public class BoardItem : NorvitiaMonoBehaviour {
	
	public const float MOVE_LENGTH = 10.0f;
	
	[HideInInspector]
	public BoardData BoardData;
	public tk2dSlicedSprite SpriteBackground;
	public tk2dTextMesh TextBoardNumber;
	public tk2dTextMesh TextBestTime;
	public tk2dBaseSprite SpriteBoard;
	public tk2dBaseSprite SpriteStar;
	public tk2dBaseSprite SpriteClock;
	public tk2dUIItem uiItem;
	private float downTime = 0;
	private Vector3 downPosition = Vector3.zero;
	private bool didClickThisFrame = false;
	
	//----------
	// MonoBehaviour stuff
	//----------
	
	private void OnEnable() {
		// Handlers are added on enable and removed on disable, so a pooled item that is enabled
		// again is subscribed only once.
		uiItem.OnDownUIItem += OnDown;
		uiItem.OnReleaseUIItem += OnRelease;
		uiItem.OnClickUIItem += OnClick;
	
	}
	
	private void OnDisable() {
		uiItem.OnDownUIItem -= OnDown;
		uiItem.OnReleaseUIItem -= OnRelease;
		uiItem.OnClickUIItem -= OnClick;
	}	

	private void OnDown(tk2dUIItem theUIItem) {
		didClickThisFrame = false;
		downPosition = Globals.GetMousePosition(0);
		downTime = Time.time;
	}
	
	private void OnRelease(tk2dUIItem theUIItem) {
		if (!didClickThisFrame && Time.time - downTime < 0.5f) {
			OnClick(theUIItem);
		}
	}
	
	private void OnClick(tk2dUIItem theUIItem) {
		Vector3 diff = Globals.GetMousePosition(0) - downPosition;
		float scaleUp = SceneMain.Instance.CameraGame.pixelHeight / SceneMain.Instance.tk2dCameraGame.ScreenExtents.height;
		if (Mathf.Abs(diff.x) < MOVE_LENGTH * scaleUp && Mathf.Abs(diff.y) < MOVE_LENGTH * scaleUp) {
			SceneMain.Instance.TheBoardList.SelectedBoard(BoardData, false);
		}
		didClickThisFrame = true;
	}
}
