using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public partial class ScreenshotMenuManager
{
    // One item per screenshot: its name and creation date, and the picture as its icon
    private void LoadContents(IOrderedEnumerable<FileInfo> files)
    {
        itemListScreen = new List<ScrollListItem>();
        foreach (FileInfo file in files)
        {
            ScrollListItem item = new ScrollListItem();
            item.description = file.Name + "\n" + file.CreationTime;
            item.icon = new Texture2D(8, 8);
            item.icon.LoadImage(File.ReadAllBytes(file.FullName));
            itemListScreen.Add(item);
        }
    }
}
