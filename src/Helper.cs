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

// A friend's permission in the party: normal, or a free pass
public enum friendPermission
{
    DEFAULT = 0,
    FREE_PASS = 1
}

// WorldState's turn states
public static class TurnStateType
{
    public const int BATTLE_START = 1;
}

// Overworld movement and camera; the input code switches them off while a panel is open
public class TP_Controller : MonoBehaviour { }
public class TP_Camera : MonoBehaviour { }
