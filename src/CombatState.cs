/*
 * Keeps the combat turn order as a list of scene objects. At Start it gathers the objects tagged
 * Enemy and then those tagged Player, sorts them by Agility from highest to lowest and activates
 * the first. CombatManager.NextTurn then rotates the list with UpdateListOfCharacters and calls
 * StartCombat again, so index 0 holds the character whose turn it is.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RM;

public class CombatState : MonoBehaviour {

    private List<GameObject> listOfCharacters = new List<GameObject>();
    private CombatManager thisCombatManager;

    private static CombatState instance;

    public List<GameObject> ListOfCharacters {
        get {
            return listOfCharacters;
        }

        set {
            listOfCharacters = value;
        }
    }

    void Awake() {
        instance = this;
    }

    public static CombatState GetInstance() {
        if (instance != null) {
            return instance;
        }

        instance = FindObjectOfType(typeof(CombatState)) as CombatState;

        return instance;
    }

    // Use this for initialization
    void Start () {
        ThisCombatManager = CombatManager.GetInstance();
        FindAndFillListOfCharacters();
        SortCharactersForTurnOrders();
        StartCombat();
    }

    public CombatManager ThisCombatManager {
        get {
            return thisCombatManager;
        }

        set {
            thisCombatManager = value;
        }
    }

    private void FindAndFillListOfCharacters() {
        var enemies = GameObject.FindGameObjectsWithTag("Enemy");
        var player = GameObject.FindGameObjectsWithTag("Player");

        foreach (var item in enemies) {
            ListOfCharacters.Add(item);
        }

        foreach (var character in player) {
            ListOfCharacters.Add(character);
        }
    }

    /// <summary>
    /// Builds a new list by insertion: a character goes before the first entry with lower Agility,
    /// and on equal Agility a coin flip puts it just before or just after that entry. Reaching the
    /// last entry appends it. Agilities 50, 80, 50 give 80 and then the two 50s in random order.
    /// Each branch breaks because a list changed during a foreach makes the next step throw.
    /// </summary>
    private void SortCharactersForTurnOrders() {
        List<GameObject> newListOfCharacters = new List<GameObject>();
        GameObject lastGameObject;
        foreach (var character in ListOfCharacters) {
            if (newListOfCharacters.Count == 0) {
                newListOfCharacters.Add(character);
            } else {
                lastGameObject = newListOfCharacters[newListOfCharacters.Count - 1];
                foreach (var item in newListOfCharacters) {
                    var myCharacter = item.GetComponent<Character>();
                    var myCharacterFromGameObject = character.GetComponent<Character>();
                    if (myCharacterFromGameObject.CharacterStats[ResourceManager.Stats.Agility] > myCharacter.CharacterStats[ResourceManager.Stats.Agility]) {
                        newListOfCharacters.Insert(newListOfCharacters.IndexOf(item), character);
                        break;
                    } else if (myCharacter.CharacterStats[ResourceManager.Stats.Agility] == myCharacterFromGameObject.CharacterStats[ResourceManager.Stats.Agility]) {
                        int newRandom = UnityEngine.Random.Range(0, 2);
                        if (newRandom == 0) {
                            newListOfCharacters.Insert(newListOfCharacters.IndexOf(item) + 1, character);
                            break;
                        } else if (newRandom == 1) {
                            newListOfCharacters.Insert(newListOfCharacters.IndexOf(item), character);
                            break;
                        }
                    } else if (lastGameObject == item) {
                        newListOfCharacters.Add(character);
                        break;
                    }
                }
            }
        }
        
        // The old list object is emptied, then the property is pointed at the sorted list.
        ListOfCharacters.Clear();
        ListOfCharacters = newListOfCharacters;
    }

    public void StartCombat() {
        // Throws on an empty list; every entry needs a Character component.
        ListOfCharacters[0].GetComponent<Character>().ActivateCharacter();
    }

    public void EndCombat() {
        Application.LoadLevel("Overworld");
    }

    public void UpdateListOfCharacters() {
        // Moves the first character to the end: A, B, C becomes B, C, A.
        GameObject firstCharacter = ListOfCharacters[0];
        ListOfCharacters.RemoveAt(0);
        ListOfCharacters.Add(firstCharacter);
    }
}
