/*
 * A list row for a range of boards that reports a tap to the board list as a group selection. A
 * press records the time and the pointer position, and a click counts only if the pointer moved
 * less than MOVE_LENGTH on both axes.
 */
using UnityEngine;

public class BoardGroupItem : NorvitiaMonoBehaviour {

	public const float MOVE_LENGTH = 10.0f;
	
	[HideInInspector]
	public int FromBoard = -1;
	[HideInInspector]
	public int ToBoard = -1;
	public tk2dSlicedSprite SpriteBackground;
	public tk2dTextMesh LabelDescription;
	public tk2dTextMesh LabelProgress;
	public tk2dUIItem uiItem;
	private float downTime = 0;
	private Vector3 downPosition = Vector3.zero;
	private bool didClickThisFrame = false;
	
	private void OnEnable() {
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
		// A release less than half a second after the press stands in for a click, but only when
		// no click has run since that press.
		if (!didClickThisFrame && Time.time - downTime < 0.5f) {
			OnClick(theUIItem);
		}
	}
	
	private void OnClick(tk2dUIItem theUIItem) {
		Vector3 diff = Globals.GetMousePosition(0) - downPosition;
		// Converts the threshold from camera units to pixels; for example, 1136 pixels over 568
		// units gives 2, so the pointer may move up to 20 pixels.
		float scaleUp = SceneMain.Instance.CameraGame.pixelHeight / SceneMain.Instance.tk2dCameraGame.ScreenExtents.height;
		if (Mathf.Abs(diff.x) < MOVE_LENGTH * scaleUp && Mathf.Abs(diff.y) < MOVE_LENGTH * scaleUp) {
			SceneMain.Instance.TheBoardList.SelectedGroup(this);
		}
		didClickThisFrame = true;
	}
	
}
