/*
 * Shows a message panel for about three seconds. ShowMessage, ShowGenericErrorNotification and the
 * screenshot watcher set the text and a flag; while the flag is set, Update shows the panel and
 * counts the timer down until it hides the panel and resets. Each request also turns off the
 * LoadingManager's loading flag when one was found. The file watcher raises its event on a worker
 * thread, so that handler and Update share the fields under one lock.
 */
using UnityEngine;
using UnityEngine.UI;
using RM;
using System.IO;

public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// Seconds left before the panel hides. A new message during the countdown does not restart it,
    /// so one sent with 1 second left is shown for only 1 second.
    /// </summary>
    private float timeIntroShow = 3;
    public LoadingManager loading;
    public bool showNotificationOn = false;
    
    // The object that will be watched for assets being added to it
    private FileSystemWatcher m_Watcher;
    private readonly object watcherLock = new object();

    private static NotificationManager notification;
    public GameObject NotificationPanel;
    public string notificationMessage = "An unknown problem occurred";
    public Text NotificationText;

    public static NotificationManager Instance()
    {
        if (!notification)
        {
            notification = FindObjectOfType(typeof(NotificationManager)) as NotificationManager;
            if (!notification)
            {
                Debug.LogError("There needs to be one active notification script on a GameObject in your scene.");
            }
        }

        return notification;
    }

    public void Awake()
    {
        loading = FindObjectOfType(typeof(LoadingManager)) as LoadingManager;
        showNotificationOn = false;
    }

    public void Update()
    {
        lock (watcherLock)
        {
            if (showNotificationOn)
            {
                // The text is rewritten every frame, so a new message replaces the shown one at
                // once.
                showNotificationBox();
                hideNotificationBox();
            }
        }
    }

    void hideNotificationBox()
    {
        timeIntroShow -= Time.deltaTime;
        if (timeIntroShow < 0)
        {
            NotificationPanel.SetActive(false);
            showNotificationOn = false;
            timeIntroShow = 3;
        }
    }

    void showNotificationBox()
    {
        NotificationPanel.SetActive(true);
        NotificationText.text = notificationMessage;
    }

    public void ShowGenericErrorNotification()
    {
		if (loading != null) {
			loading.loading = false;
		}
		notificationMessage = " An error has occurred.\n  Try again later. ";
        showNotificationOn = true;
    }

    public void ShowMessage(string message)
    {
		if (loading != null) {
			loading.loading = false;
		}
		notificationMessage = message;
        showNotificationOn = true;
    }

    /// <summary>
    /// Only one watcher is kept, and its filter names the single file, so only the creation of that
    /// file raises OnCreatedScreen.
    /// </summary>
    public void InitializeFileWatcherPrintScreen(string filePath)
    {
        // Create a new FileSystemWatcher and set its properties, in place of the last one.
        if (m_Watcher != null) m_Watcher.Dispose();
        m_Watcher = new FileSystemWatcher();
        m_Watcher.Path = Path.GetDirectoryName(filePath);

        // Only watch for the given file.
        m_Watcher.Filter = Path.GetFileName(filePath);

        // Watch for file creation.
        m_Watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.CreationTime;


        m_Watcher.Created += OnCreatedScreen;

        // Begin watching.
        m_Watcher.EnableRaisingEvents = true;
    }

    

    private void OnCreatedScreen(object sender, FileSystemEventArgs e)
    {
        // The watcher calls this on a worker thread; Update reads the same fields under the lock
        lock (watcherLock)
        {
            if (loading != null) {
                loading.loading = false;
            }
            notificationMessage = " Screenshot Captured! \n A screenshot was added to your " + ResourceManager.SCREEN_FOLDER + " folder.";
            showNotificationOn = true;
        }
    }

    /// <summary>
    /// Disposing stops the watcher from calling into this object after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (m_Watcher != null) m_Watcher.Dispose();
    }

}
