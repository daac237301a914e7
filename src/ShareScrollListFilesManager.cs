/*
 * Adds file-backed state for the share lists: the newest-first file snapshot and the name of the
 * file chosen for sharing. NeedToReload checks a fresh scan against the snapshot, and
 * ShareDialogBox finds the clicked item's file by its position.
 */
using FM;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class ShareScrollListFilesManager : ShareScrollListManager
{
    protected IOrderedEnumerable<FileInfo> orderedFiles;
    public string currentFileName;

    public abstract override void ShareFb(string message, string title = null);
    public abstract override void ShareTw(string message, string title = null);

    protected bool NeedToReload(IOrderedEnumerable<FileInfo> lastOrderedFiles)
    {
        var changed = CheckIfFilelistChanged(lastOrderedFiles);
        // Also true while itemList is empty or the last build had errors, so an empty folder
        // reloads on every check.
        if (changed || !itemList.Any() || errors)
        {
            return true;
        }
        return false;
    }

    private bool CheckIfFilelistChanged(IOrderedEnumerable<FileInfo> lastOrderedFiles)
    {
        if (lastOrderedFiles == null || orderedFiles == null)
        {
            return true;
        }
        if (orderedFiles.Count() != lastOrderedFiles.Count())
        {
            return true;
        }
        // Equal counts can still hide a swap, such as a.png, b.png against a.png, c.png; the
        // two-way Except catches it.
        return lastOrderedFiles.Except(orderedFiles, new FileInfoEqualityComparer()).Any() ||
               orderedFiles.Except(lastOrderedFiles, new FileInfoEqualityComparer()).Any();
    }

    protected override void ShareDialogBox(ScrollListItem item)
    {
        DeleteAllPreviousRequests();
        Disable();
        // An item not in itemList gives -1, and ElementAt then throws.
        var i = itemList.IndexOf(item);
        currentFileName = orderedFiles.ElementAt(i).Name;
    }
}
