/*
 * Reads an image's size and bit depth through System.Drawing into currentImage, then posts it with
 * the ID of the already saved file. CreateTempShareImage must come before SaveShareImage, and the
 * file must be saved first so that its ID can be passed in.
 */
using RM;
using System;
using System.Collections;
using System.Drawing;
using UnityEngine;

public class ShareImageManager : BaseDbManager
{
    private static ShareImageManager Manager;
    public ShareImage currentImage { get; set; }
    public ShareImageManager() { }
    public static ShareImageManager Instance()
    {
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(ShareImageManager)) as ShareImageManager;
            if (!Manager)
            {
                Debug.LogError("There needs to be one active ShareImageManager script on a GameObject in your scene.");
            }
        }
        return Manager;
    }

    /// <summary>
    /// Creates a temporary image to be added in the database
    /// </summary>
    /// <param name="mediaPath">the path of the image</param>
    public void CreateTempShareImage(string mediaPath)
    {
        currentImage = new ShareImage();
        Image img = Image.FromFile(mediaPath);
        currentImage.Width = img.Width;
        currentImage.Height = img.Height;
        // For example, a 1920 by 1080 image gives the text "1920x1080".
        currentImage.Dimension = img.Width + "x" + img.Height;
        // Bits per pixel taken from the pixel format, for example 32 for a 32-bit ARGB image.
        currentImage.Bit_depth = Image.GetPixelFormatSize(img.PixelFormat);
        img.Dispose();
    }

    public IEnumerator SaveShareImage(Action<int> id, int idFile)
    {
        // The file ID is set just before serializing, so the JSON links the image to that file.
        currentImage.FileID = idFile;
        yield return StartCoroutine(SaveObjectAndFindIDInt("image", currentImage.toJson(), ResourceManager.IMAGE_CREATE_URL, id));
    }
}
