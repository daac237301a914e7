/*
 * Holds one lazily created instance, not a component, that offers two user actions. TakeScreenShot
 * writes a timestamped image into the screenshot folder under the data path and asks the
 * notification manager to watch for that file. Record toggles recording through the
 * ScreenshotMovie component of a given object on Windows, and shows a not-supported message on Mac
 * and Linux.
 */
using UnityEngine;
using System;
using System.IO;
using Facebook;
using RM;

public class CaptureScreenManager //binded to singleton
{
    private static CaptureScreenManager manager;
    public CaptureScreenManager() { }
    /// <summary>
    /// Creates the instance on the first call and returns that same one afterwards.
    /// </summary>
    public static CaptureScreenManager Instance()
    {
        if (manager == null)
        {
            manager = new CaptureScreenManager();
        }
        return manager;
    }
	/**
	 * Take a screen shot and save it in a specific location
	 */
    public void TakeScreenShot()
    {
        string FolderPathComplete = Application.dataPath + ResourceManager.SCREEN_FOLDER;
        string filePath = ResourceManager.SCREEN_FILE_NAME;
        string extension = ResourceManager.SCREEN_EXTENSION;

        if (!Directory.Exists(FolderPathComplete))
            Directory.CreateDirectory(FolderPathComplete);

        // The timestamp format gives 18 digits: year through seconds, then four digits of
        // ten-thousandths of a second, so two quick captures get distinct names.
        filePath = FolderPathComplete+filePath + DateTime.Now.ToString("yyyyMMddHHmmssffff") + extension;
        // Unity writes the screenshot at the end of the frame, not right away, which is why a file
        // watcher is set up next rather than reading the file.
        Application.CaptureScreenshot(filePath);

        NotificationManager notification = NotificationManager.Instance();
		// If setting up the watcher throws IOException, the user gets the generic error
		// notification instead.
		try {
			notification.InitializeFileWatcherPrintScreen (filePath);
		} catch (IOException) {
			notification.ShowGenericErrorNotification();
		}
    }
	/**
	 * Record a gameplay
	 */
    public void Record(GameObject gameObject)
    {

        // Platform values that match no case, such as Xbox, fall through the switch and do
        // nothing.
        switch (Environment.OSVersion.Platform) //some functions only works in Windows
        {
            //Windows
            case PlatformID.Win32NT:
            case PlatformID.Win32S:
            case PlatformID.Win32Windows:

                // First use enables the component and sets isRecord. Afterwards each call flips
                // the flag. The flag is cleared before Stop because Stop only acts when isRecord
                // is not true, and it is set before Init because Init only acts when it is true.
                if (!gameObject.GetComponent<ScreenshotMovie>().enabled)
                {
                    gameObject.GetComponent<ScreenshotMovie>().enabled = true;

                    ScreenshotMovie script = gameObject.GetComponent<ScreenshotMovie>();
                    if (!script.isRecord)
                    {
                        script.isRecord = true;

						Debug.Log ("Record started");
                    }
                }
                else
                {
                    ScreenshotMovie script = gameObject.GetComponent<ScreenshotMovie>();
                    if (script.isRecord)
                    {
                        script.isRecord = false;
						Debug.Log ("Record stopped");
                        script.Stop();
                    }
                    else
                    {

                        script.isRecord = true;
						Debug.Log ("Record started");
                        script.Init();
                    }
                }
                break;

            //MAC
            //Linux
            case PlatformID.MacOSX:
            case PlatformID.Unix:
                NotificationManager notification = NotificationManager.Instance();
                notification.ShowMessage("Record is currrently not supported in MAC OSX/Linux");
                break;

        }
    }
}
