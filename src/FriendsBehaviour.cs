/*
 * Shows either a login view or a ranked, scrollable list of friends, each row a pooled FriendItem.
 * OnShow and CreateScreen pick the view from the access token, and Setup sorts
 * FacebookBehaviour.Instance.friends, places each friend's row and returns rows no friend uses to
 * the pool. Setup then adds an invite row after the list and sizes the scroll area. FriendItem
 * turns presses into clicks and passes them to ButtonInviteFriend, which acts only for the invite
 * row. StartWaiting and StopWaiting share a counter, so the spinner, the click blocker and the
 * login flag clear only when every wait has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendItem : MonoBehaviour
{
    public const float MOVE_LENGTH = 10;
    public tk2dBaseSprite SpriteStar;
    public tk2dSlicedSprite SpriteBackground;
    public tk2dSpriteFromTexture SpriteTexture;
    public tk2dTextMesh LabelName;
    public tk2dTextMesh LabelPosition;
    public tk2dTextMesh LabelStars;
    public NorvitiaDownloadTexture DownloadTexture;
    public tk2dUIItem uiItem;

    private float downTime;
    private bool didClickThisFrame = false;
    private Vector3 downPosition = Vector3.zero;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps handlers to a single set when a pooled
    /// item is disabled and enabled again.
    /// </summary>
    private void OnEnable()
    {
        uiItem.OnDownUIItem += OnDown;
        uiItem.OnReleaseUIItem += OnRelease;
        uiItem.OnClickUIItem += OnClick;
    }

    private void OnDisable()
    {
        uiItem.OnDownUIItem -= OnDown;
        uiItem.OnReleaseUIItem -= OnRelease;
        uiItem.OnClickUIItem -= OnClick;
    }

    private void OnDown(tk2dUIItem theUIItem)
    {
        // Records the press, so OnRelease and OnClick can measure hold time and drag distance
        // against it.
        didClickThisFrame = false;
        downPosition = Globals.GetMousePosition();
        downTime = Time.time;
    }

    private void OnRelease(tk2dUIItem theUIItem)
    {
        // Turns a release into a click when the press lasted under 0.5 s and no click has been
        // handled since that press.
        if (!didClickThisFrame && Time.time - downTime < 0.5f)
        {
            OnClick(theUIItem);
        }
    }

    private void OnClick(tk2dUIItem theUIItem)
    {
        // ignore if scrollable area dragged too much
        var dir = Globals.GetMousePosition() - downPosition;
        // Converts camera units to pixels: a pixelHeight of 1080 over an extents height of 540
        // gives 2, so the drag limit becomes 20 pixels.
        var scl = SceneMain.Instance.CameraGame.pixelHeight / SceneMain.Instance.tk2dCameraGame.ScreenExtents.height;
        if (Mathf.Abs(dir.x) < MOVE_LENGTH * scl && Mathf.Abs(dir.y) < MOVE_LENGTH * scl)
        {
            SceneMain.Instance.TheFriendsBehaviour.ButtonInviteFriend(this);
        }

        // Set even when the drag was too long, so OnRelease will not run OnClick again for the
        // same press.
        didClickThisFrame = true;
    }
}

public class FriendsBehaviour : NorvitiaPanel
{
    /// <summary>
    /// Each row takes 60 units, stacked downward from y = 0.
    /// </summary>
    public const float ITEM_HEIGHT = 60;
    public const float LIST_OFFSET = 6;

    public static Color ITEM_UNSELECTED_1 = new Color(1, 1, 1, 0.1f);
    public static Color ITEM_UNSELECTED_2 = new Color(1, 1, 1, 0);
    public static Color ITEM_INVITEFRIEND = new Color(32f / 255, 91f / 255, 111f / 255, 1);

    public GameObject GoLogin;
    public GameObject GoFriends;
    public GameObject GoIgnoreClicks;
    public Transform TransformListParent;
    public tk2dUIScrollableArea ScrollableArea;
    public BoxCollider ColliderScrollableArea;
    public tk2dTextMesh LabelMessage;

    public Transform TransformSpriteWaiting;
    public bool RotatingWaiting = false;
    public int WaitingCounter = 0;
    public bool isLoggingIn = false;
    public tk2dUIScrollbar Scrollbar;
    public FriendItem ItemInviteFriend;
    public List<FriendItem> ListFriendItems = new List<FriendItem>();

    public override Transform GetPanelTransform()
    {
        return SceneMain.Instance.TransformPanelRightFriends;
    }

    public override PANEL_TYPE GetPanelType()
    {
        return PANEL_TYPE.MAIN;
    }

    public override void OnShow()
    {
        tk2dUIScrollableArea.ActiveSwipeList = null;
        CreateScreen();

        // Startup runs when friends are loaded and a token exists; on WindowsPhone, a token alone
        // is enough, even with friends still null.
        if (FacebookBehaviour.Instance.friends != null &&
            FacebookBehaviour.Instance.IsFacebookEnabledOnDevice() == true &&
            !string.IsNullOrEmpty(FacebookBehaviour.Instance.DoGetAccessToken()))
        {
            FacebookBehaviour.Instance.Startup();
        }
        else if (FacebookBehaviour.Instance.IsFacebookEnabledOnDevice() == true &&
                !string.IsNullOrEmpty(FacebookBehaviour.Instance.DoGetAccessToken()) &&
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone)
        {
            FacebookBehaviour.Instance.Startup();
        }
    }

    public void CreateScreen()
    {
        // Lowers the wait counter by one, so opening the screen ends one pending wait.
        StopWaiting();
        if (FacebookBehaviour.Instance.IsFacebookEnabledOnDevice() == true &&
            !string.IsNullOrEmpty(FacebookBehaviour.Instance.DoGetAccessToken()))
        {
            GoLogin.SetActive(false);
            GoFriends.SetActive(true);
            Setup();
        }
        else
        {
            GoLogin.SetActive(true);
            GoFriends.SetActive(false);
        }
    }

    public void Setup()
    {
        // With no friend data yet, the list keeps its current rows and no invite row is created.
        if (FacebookBehaviour.Instance.friends == null)
            return;
        if (ItemInviteFriend == null)
        {
            CreateItemInviteFriend();
        }

        //Sort friends
        if (FacebookBehaviour.Instance.friends.Length >= 2)
        {
            try
            {
                // Orders friends by stars, highest first, then by name A to Z. Any exception from
                // the comparer, such as one from a null name, is swallowed, and the rows are laid
                // out in whatever order the array holds.
                Array.Sort(FacebookBehaviour.Instance.friends, 
                    delegate (NorvitiaFacebookFriend f1, NorvitiaFacebookFriend f2) 
                    {
                        return f2.stars == f1.stars ? f1.name.CompareTo(f2.name) : f2.stars.CompareTo(f1.stars);
                    });
            }
            catch (Exception)
            {
            }
        }

        float y = 0; 
        int position = 0;
        int lastStars = -1;
        // Starts as every known row; rows still tied to a friend are removed below, and whatever
        // is left is despawned.
        List<FriendItem> listToDelete = new List<FriendItem>(ListFriendItems);
        if(FacebookBehaviour.Instance.friends != null)
        {
            for (int i = 0; i < FacebookBehaviour.Instance.friends.Length; i++)
            {
                NorvitiaFacebookFriend friend = FacebookBehaviour.Instance.friends[i];
                // A skipped entry uses no y slot, but stripes and row names follow the array index
                // i, so they still count it.
                if (friend == null || friend.friendItem == null)
                    continue;

                Transform itemHolder = friend.friendItem.transform;
                itemHolder.parent = TransformListParent;
                itemHolder.name = "Friend-" + i.ToString().PadLeft(3, '0');
                itemHolder.localPosition = new Vector3(0, y, 0);

                friend.friendItem.SpriteBackground.color = i % 2 == 0 ? ITEM_UNSELECTED_1 : ITEM_UNSELECTED_2;
                friend.friendItem.SpriteBackground.gameObject.SetActive(i % 2 == 0);

                // Ranking is dense: stars of 30, 30 and 25 give positions 1, 1 and 2. Because
                // lastStars starts at -1, the first friend gets 1.
                if (friend.stars != lastStars)
                    position++;

                lastStars = friend.stars;
                friend.friendItem.LabelPosition.text = position.ToString() + ".";
                friend.friendItem.LabelPosition.maxChars = friend.friendItem.LabelPosition.text.Length;
                friend.friendItem.LabelPosition.Commit();

                friend.friendItem.LabelName.text = friend.name;
                // Names of 50 characters or more are cut to their first 50.
                if (friend.friendItem.LabelName.text.Length >= 50)
                    friend.friendItem.LabelName.text = friend.friendItem.LabelName.text.Substring(0, 50);
                friend.friendItem.LabelName.maxChars = friend.friendItem.LabelName.text.Length;
                friend.friendItem.LabelName.Commit();

                friend.friendItem.LabelStars.text = friend.stars.ToString();
                friend.friendItem.LabelStars.maxChars = friend.friendItem.LabelStars.text.Length;
                friend.friendItem.LabelStars.Commit();

                friend.friendItem.gameObject.SetActive(true);
                friend.friendItem.uiItem.UpdateParent();

                listToDelete.Remove(friend.friendItem);
                y -= ITEM_HEIGHT;
            }
        }

        SpawnPool GuiPool = PoolManager.Pools["PoolMain"];
        for (int i = 0; i < listToDelete.Count; i++)
        {
            FriendItem friendItem = listToDelete[i];
            if (friendItem != null)
            {
                ListFriendItems.Remove(friendItem);
                // Unused rows go back to the PoolMain pool and leave ListFriendItems.
                GuiPool.Despawn(friendItem.gameObject.transform);
            }
        }
        listToDelete.Clear();

        // y is now one step below the last placed row, so the invite row follows the list.
        ShowItemInviteFriend(y);

        // With 5 friends and an invite row: 60 × 6 + 47 = 407 units of content.
        ScrollableArea.ContentLength = ITEM_HEIGHT * (FacebookBehaviour.Instance.friends.Length + (ItemInviteFriend != null ? 1 : 0)) + 40 + 7;
        ScrollableArea.VisibleAreaLength = SceneMain.Instance.tk2dCameraGame.ScreenExtents.height - LIST_OFFSET;
        // One wheel step then scrolls 25 units, as a share of the content: 25 / 407 ≈ 0.061 for
        // the example above.
        Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 25 / ScrollableArea.ContentLength;
    }

    public void CreateItemInviteFriend()
    {
        SpawnPool GuiPool = PoolManager.Pools["PoolMain"];
        Transform itemHolder = GuiPool.Spawn(FacebookBehaviour.Instance.PrefabFriendItem);
        // Spawned off screen and disabled at the end; ShowItemInviteFriend places and enables it
        // later.
        itemHolder.localPosition = SceneMain.POSITION_COMPLETELY_HIDDEN;
        itemHolder.name = "InviteFriendItem";

        ItemInviteFriend = itemHolder.GetComponent<FriendItem>();

        ItemInviteFriend.LabelName.text = Globals.TextManager.GetText("INVITE FRIEND");
        ItemInviteFriend.LabelName.maxChars = ItemInviteFriend.LabelName.text.Length;
        ItemInviteFriend.LabelName.Commit();

        ItemInviteFriend.LabelPosition.text = string.Empty;
        ItemInviteFriend.LabelPosition.Commit();

        ItemInviteFriend.LabelStars.text = string.Empty;
        ItemInviteFriend.LabelStars.Commit();

        ItemInviteFriend.SpriteStar.gameObject.SetActive(false);
        // Gives the label a TextBehavior bound to the same text ID used above.
        TextBehavior textBehaviour = ItemInviteFriend.LabelName.gameObject.AddComponent<TextBehavior>();
        textBehaviour.TextID = "INVITE FRIEND";

        ItemInviteFriend.gameObject.SetActive(false);
    }

    public void ShowItemInviteFriend(float y)
    {
        if (ItemInviteFriend == null)
            return;

        ItemInviteFriend.transform.parent = TransformListParent;
        ItemInviteFriend.transform.localPosition = new Vector3(0, y, 0);

        ItemInviteFriend.SpriteBackground.color = ITEM_INVITEFRIEND;
        ItemInviteFriend.SpriteBackground.gameObject.SetActive(true);
        ItemInviteFriend.gameObject.SetActive(true);
    }

    public void ButtonInviteFriend(FriendItem item)
    {
        // Friend rows also route clicks here, but only the invite row triggers an action.
        if (item == ItemInviteFriend &&
            FacebookBehaviour.Instance.IsFacebookEnabledOnDevice() == true)
        {
            FacebookBehaviour.Instance.DoInviteFriends();
        }
    }

    public void ButtonLogin()
    {
        // Blocks repeat presses until StopWaiting brings the counter to zero and clears the flag.
        if (isLoggingIn == true)
            return;

        isLoggingIn = true;
        FacebookBehaviour.Instance.Startup();

        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone)
        {
            // The click blocker stays up until StopWaiting clears it along with the spinner.
            GoIgnoreClicks.SetActive(true);
        }
    }

    public void StartWaiting()
    {
        RotatingWaiting = true;
        TransformSpriteWaiting.gameObject.SetActive(true);

        // Calls nest: two StartWaiting calls need two StopWaiting calls before the spinner hides.
        WaitingCounter++;
    }

    public void StopWaiting()
    {
        WaitingCounter--;
        // Clamped at zero, so extra StopWaiting calls cannot push the counter negative and swallow
        // a later StartWaiting.
        if (WaitingCounter < 0)
        {
            WaitingCounter = 0;
        }
        if (WaitingCounter <= 0)
        {
            TransformSpriteWaiting.gameObject.SetActive(false);

            RotatingWaiting = false;
            isLoggingIn = false;
            GoIgnoreClicks.SetActive(false);
        }
    }

    public void ConnectionError()
    {
        StopWaiting();

        // Ends one wait and falls back to the login view, showing the two texts joined with no
        // separator.
        LabelMessage.text = Globals.TextManager.GetText("facebook error") + Globals.TextManager.GetText("CHECK INTERNET");
        LabelMessage.maxChars = LabelMessage.text.Length;
        LabelMessage.Commit();

        GoFriends.SetActive(false);
        GoLogin.SetActive(true);
    }

    void Update()
    {
        if (RotatingWaiting && TransformSpriteWaiting != null)
        {
            // Turns the spinner one full turn per second, independent of frame rate.
            TransformSpriteWaiting.Rotate((-Vector3.forward) * 360.0f * Time.deltaTime);
        }
    }
}
