/*
 * Builds one pending ShareFile from a local file's metadata and posts it to the server, passing
 * the new ID to a callback. CreateTempShareFile must run before SaveShareFile, which serializes
 * whatever currentFile holds at that moment.
 */
using RM;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
public class ShareFileManager : BaseDbManager
{
    private static ShareFileManager Manager;
    public ShareFile currentFile { get; set; }
    public ShareFileManager() { }
    public static ShareFileManager Instance()
    {
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(ShareFileManager)) as ShareFileManager;
            if (!Manager)
            {
                Debug.LogError("There needs to be one active ShareFileManager script on a GameObject in your scene.");
            }
        }

        return Manager;
    }

    public void CreateTempShareFile(FileInfo file)
    {
        currentFile = new ShareFile();
        currentFile.Name = file.Name;
        currentFile.Extension = file.Extension;
        // FileInfo.Length gives the size in bytes and throws FileNotFoundException for a missing
        // file.
        currentFile.Size = file.Length;
        currentFile.CreationDate = file.CreationTime;
    }

    public IEnumerator SaveShareFile(Action<int> id)
    {
        yield return StartCoroutine(SaveObjectAndFindIDInt("file", currentFile.toJson(), ResourceManager.FILE_CREATE_URL, id));
    }
}
