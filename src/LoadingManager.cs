using UnityEngine;

// Shows the loading indicator while loading is true
public class LoadingManager : MonoBehaviour
{
    public bool loading = false;
    public GameObject loadingPanel;

    public void Update()
    {
        loadingPanel.SetActive(loading);
    }
}
