using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public partial class VideoMenuManager
{
    // One item per video: its name and creation date, and a frame of it as its icon
    private void LoadContents(IOrderedEnumerable<FileInfo> files)
    {
        itemListVideos = new List<ScrollListItem>();
        foreach (FileInfo file in files)
        {
            ScrollListItem item = new ScrollListItem();
            item.description = file.Name + "\n" + file.CreationTime;
            try
            {
                item.icon = new VideoFrameExtraction(file.FullName).GetFrame();
            }
            catch (Exception e)
            {
                Debug.LogError("Could not read a frame of " + file.Name + ": " + e.Message);
                item.icon = new Texture2D(8, 8);
            }
            itemListVideos.Add(item);
        }
    }
}
