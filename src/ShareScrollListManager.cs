/*
 * Base class for the share submenus' scrollable lists. Subclasses own the current and last item
 * lists through the abstract getters. PopulateList compares those lists to decide whether to
 * rebuild the grid of buttons cloned from sampleButton. Each button opens the subclass's
 * ShareDialogBox, and Share sends the modal's text to ShareFb and ShareTw according to which
 * platform buttons are interactable. The errors flag is set when a preview is an error image, and
 * it forces rebuilds until a build has none.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UM;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils = UM.Utils;

public abstract class ShareScrollListManager : MonoBehaviour
{
    public Text title;

    public GameObject sampleButton;

    protected List<ScrollListItem> itemList;
    private List<ScrollListItem> lastItemList;

    public GameObject selectPanel;

    public Transform contentPanel;
    public Button back;
    protected NotificationManager notification;
    protected ShareModalPanelManager shareModalPanel;
    private ShareMenuManager shareMenuManager;

    protected bool errors = false;

    protected abstract string getTitle();
    protected abstract List<ScrollListItem> getItemList();
    protected abstract List<ScrollListItem> getLastList();
    protected abstract void setLastList(List<ScrollListItem> LastList);

    protected abstract void ShareDialogBox(ScrollListItem item);
    public abstract void ShareFb(string message, string title = null);
    public abstract void ShareTw(string message, string title = null);

    /// <summary>
    /// Subclasses call this first. The singletons and empty lists it sets are used by the later
    /// methods.
    /// </summary>
    public virtual void Awake()
    {
        notification = NotificationManager.Instance();
        shareModalPanel = ShareModalPanelManager.Instance();
        shareMenuManager = ShareMenuManager.Instance();
        lastItemList = new List<ScrollListItem>();
        itemList = new List<ScrollListItem>();
    }

    public virtual void OnEnable()
    {
        //populate the content panel during run reguarding of the persistent data path folder information
        title.text = getTitle();
        back.onClick.RemoveAllListeners();
        back.onClick.AddListener(BackClick);
        PopulateList();
    }

    /// <summary>
    /// Null lists from the subclass become empty lists. If there are items, the buttons are rebuilt
    /// only when PopulateReloadNeeded finds a change, and the current list is then stored as the
    /// last one. If there are none, the panel is cleared and the no-content message is shown on
    /// each call.
    /// </summary>
    protected void PopulateList()
    {
        itemList = getItemList();
        if (itemList == null)
        {
            itemList = new List<ScrollListItem>();
        }
        lastItemList = getLastList();
        if (lastItemList == null)
        {
            lastItemList = new List<ScrollListItem>();
        }
        if (itemList.Count > 0)
        {
            if (PopulateReloadNeeded())
            {
                notification.loading.loading = true;
                CreateGridViewListButtons();
                setLastList(itemList);
                notification.loading.loading = false;
            }
        }
        else
        {
            Utils.ClearContentPanel(contentPanel);
            ShowNoContentAvailableMessage();
        }
    }

    private void CreateGridViewListButtons()
    {
        // A local flag collects this pass's result and is written to the field after the loop, so
        // errors describes only the latest build.
        bool errors = false;
        Utils.ClearContentPanel(contentPanel);
        foreach (var item in itemList)
        {
            var newItemGO = Instantiate(sampleButton);
            var newValue = newItemGO.GetComponent<ShareItem>();

            newValue.description.text = item.description;

            if (item.icon != null)
            {
                if (Utils.isErrorImage(item.icon)) errors = true;
                // A pivot of (0.5, 0) anchors the sprite at its bottom centre, at one pixel per
                // unit.
                newValue.icon.sprite = Sprite.Create(item.icon, new Rect(0, 0, item.icon.width, item.icon.height),
                    new Vector2(0.5f, 0), 1f);
            }
            else
            {
                newValue.icon.gameObject.SetActive(false);
            }

            newValue.button.onClick.RemoveAllListeners();
            // foreach gives each iteration its own item, so every button opens the dialog for its
            // own entry.
            UnityEngine.Events.UnityAction uploadAction = () => { ShareDialogBox(item); };
            newValue.button.onClick.AddListener(uploadAction);

            //Add to panel
            newItemGO.transform.SetParent(contentPanel);
        }
        this.errors = errors;
    }

    /// <summary>
    /// Example: three items against three last items where one description changed. The counts
    /// match and errors is false, but the two-way Except by description finds the difference.
    /// </summary>
    private bool PopulateReloadNeeded()
    {
        if (itemList.Count() != lastItemList.Count())
        {
            return true;
        }
        if (errors)
        {
            return true;
        }
        return itemList.Except(lastItemList, new ShareItemEqualityComparer()).Any() ||
               lastItemList.Except(itemList, new ShareItemEqualityComparer()).Any();
    }    

    #region From outside

    protected void BackClick()
    {
        // Hides this submenu before the hub panel reappears.
        Disable();
        shareMenuManager.OpenMenuPanel();
    }

    public virtual void Enable()
    {
        selectPanel.SetActive(true);
    }

    public virtual void Disable()
    {
        selectPanel.SetActive(false);
    }
    #endregion

    protected virtual void ShowNoContentAvailableMessage()
    {
        notification.ShowMessage("You currently don't have any content to show");
    }

    public void Cancel()
    {
        Enable();
    }

    protected virtual void Share(string message=null, string title=null)
    {
        // Runs only when the Facebook or the Twitter button is interactable, and re-shows the list
        // first. The modal text is joined to a caller message with " - ", so "Clip" and "GG" give
        // "Clip - GG". With no caller message, the text is used alone. Each interactable platform
        // gets the same message, and gets title only when it is non-empty.
        if (shareModalPanel.fbButton.IsInteractable() || shareModalPanel.twButton.IsInteractable())
        {
            Enable();
            Debug.Log(shareModalPanel.message.text);
            var content = shareModalPanel.message.text;
            if(!string.IsNullOrEmpty(content))
            {
                if(!string.IsNullOrEmpty(message))
                {
                    message += " - " + shareModalPanel.message.text;
                }
                else
                {
                    message = shareModalPanel.message.text;
                }
            }
            if(shareModalPanel.fbButton.IsInteractable())
            {
                if(!string.IsNullOrEmpty(title))
                {
                    ShareFb(message, title);
                }
                else
                {
                    ShareFb(message);
                }
            }
            if(shareModalPanel.twButton.IsInteractable())
            {
                if(!string.IsNullOrEmpty(title))
                {
                    ShareTw(message, title);
                }
                else
                {
                    ShareTw(message);
                }
            }
        }
    }

    /// <summary>
    /// Resets the pending requests and the current story, image and video on their singletons
    /// before a new dialog opens.
    /// </summary>
    protected void DeleteAllPreviousRequests()
    {
        RequestManager currentRequest = RequestManager.Instance();
        currentRequest.currentRequests.Clear();
        StoryManager currentStory = StoryManager.Instance();
        currentStory.currentStory = null;
        ShareImageManager currentImage = ShareImageManager.Instance();
        currentImage.currentImage = null;
        ShareVideoManager currentVideo = ShareVideoManager.Instance();
        currentVideo.currentVideo = null;
    }
}

/// <summary>
/// Two items are equal when their descriptions match, whatever their icons. A null description
/// makes GetHashCode throw.
/// </summary>
internal class ShareItemEqualityComparer : IEqualityComparer<ScrollListItem>
{
    public bool Equals(ScrollListItem x, ScrollListItem y)
    {
        return x.description == y.description;
    }

    public int GetHashCode(ScrollListItem obj)
    {
        return obj.description.GetHashCode();
    }
}
