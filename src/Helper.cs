/*
 * Destroys every active scene object carrying a given tag; Unity removes them at the frame's end.
 */
using UnityEngine;

public static class Helper
{
    public static void DestroyGameObjectsByTag(string tag)
    {
        foreach (GameObject taggedObject in GameObject.FindGameObjectsWithTag(tag))
        {
            Object.Destroy(taggedObject);
        }
    }
}
