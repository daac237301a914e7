/*
 * Keeps isInternetAvailable and the icon sprite in step with network access. Start does one quick
 * reachability check that can only mark the network as unavailable. Update then starts a web
 * request to the check URL every half second, the first after one second, and sets the flag from
 * whether the request failed. Clicking the icon shows the current state through
 * NotificationManager.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InternetManager : MonoBehaviour {
    /// <summary>
    /// Carrier data counts as no connection in checkNetworkConnector.
    /// </summary>
    private const bool allowCarrierDataNetwork = false;
    public bool isInternetAvailable = false;
    public Button internetIcon;
    public Sprite internetOn;
    public Sprite internetOff;
    private NotificationManager notification;
    private static InternetManager internetManager;

    /// <summary>
    /// Static, so the countdown is shared by every instance and kept across scene loads.
    /// </summary>
    private static float timeCheckPing = 1;

    public static InternetManager Instance() {
        if (!internetManager) {
            internetManager = FindObjectOfType(typeof(InternetManager)) as InternetManager;
        }
        return internetManager;
    }
    void Awake() {
        notification = NotificationManager.Instance();

        internetIcon.onClick.RemoveAllListeners();
        internetIcon.onClick.AddListener(InternetIconClick);
    }

    public void Start() {
        StartCoroutine(checkNetworkConnector(internetPossiblyAvailable => {
            if (!internetPossiblyAvailable) {
                InternetIsNotAvailable();
            }
        }));
    }

    public void Update() {
        timeCheckPing -= Time.deltaTime;
        if (timeCheckPing < 0) {
            // A new request starts each period without waiting for the last one, so several may be
            // in flight and the one finishing last sets the state.
            StartCoroutine(checkInternetConnectionWithGooglePing(isConnected => {
                if (isConnected) {
                    InternetAvailable();
                }
                else {
                    InternetIsNotAvailable();
                }
            }));
            timeCheckPing = 0.5f;
        }
    }

    private void InternetIconClick() {
        if (!isInternetAvailable) {
			notification.ShowMessage(" No Internet!  ");
        }
        else {
            notification.ShowMessage(" Internet is available!  ");
        }
    }

    /// <summary>
    /// Ends in its first step, so the callback runs as soon as the coroutine starts.
    /// </summary>
    public static IEnumerator checkNetworkConnector(Action<bool> result) {
        switch (Application.internetReachability) {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                result(allowCarrierDataNetwork);
                yield break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                result(true);
                yield break;
            default:
                result(false);
                yield break;
        }
    }

    public static IEnumerator checkInternetConnectionWithGooglePing(Action<bool> action) {
        var www = new WWW(RM.ResourceManager.INTERNET_CHECK_URL);
        yield return www;
        bool failed = www.error != null;
        www.Dispose();
        if (failed) {
            action(false);
            yield break;
        }
        action(true);
    }

    private void InternetIsNotAvailable() {
        isInternetAvailable = false;
        // While the icon is hidden only the flag changes; the sprite keeps its old state until a
        // result arrives while the icon is active.
        if (internetIcon.gameObject.activeInHierarchy) {
            internetIcon.image.sprite = internetOff;
        }
    }

    private void InternetAvailable() {
        isInternetAvailable = true;
        if (internetIcon.gameObject.activeInHierarchy) {
            internetIcon.image.sprite = internetOn;
        }
    }

    public void Enable() {
        internetIcon.gameObject.SetActive(true);
        // Uses the static field set by Instance(), so Instance() must have been called before
        // this. Disabling the component stops Update and with it any new checks.
        internetManager.enabled = true;
    }

    public void Disable() {
        internetIcon.gameObject.SetActive(false);
        internetManager.enabled = false;
    }
}
