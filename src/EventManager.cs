/*
 * Routes event IDs to an EventDatabase that is created in Start, and passes found items on to the
 * InventoryManager. CallEvent works as a toggle: an inactive event is triggered and an active one
 * is ended. Event ID 0 is ignored throughout.
 */
using UnityEngine;
using RM;

public class EventManager : MonoBehaviour {

    private EventDatabase eventDatabase;
    private InventoryManager inventoryManager;
    private static EventManager instance;

    public EventDatabase EventDatabase {
        get {
            return eventDatabase;
        }

        set {
            eventDatabase = value;
        }
    }

    void Awake() {
        instance = this;
    }

    void Start() {
        inventoryManager = InventoryManager.GetInstance();
        EventDatabase = new EventDatabase();
    }

    public static EventManager GetInstance() {
        if (instance != null) {
            return instance;
        }

        instance = FindObjectOfType(typeof(EventManager)) as EventManager;

        return instance;
    }

    public void CallEvent(int eventID) {
        if (eventID != 0) {
            if (EventDatabase.GetEventByID(eventID) != null) {
                if (!EventDatabase.GetEventByID(eventID).IsActive) {
                    EventDatabase.FindAndTriggerEvent(eventID);
                } else {
                    EventDatabase.FindAndEndEvent(eventID);
                }
            }
        }
    }

    public void CallEvent(int eventID, ResourceManager.PersonalityTrait trait) {
        if (eventID != 0) {
            // This overload checks the ID against the event list's count instead of checking the
            // lookup for null, and it passes trait along when it triggers the event.
            if (eventID < EventDatabase.ListOfEvents.Count) {
                if (!EventDatabase.GetEventByID(eventID).IsActive) {
                    EventDatabase.FindAndTriggerEvent(eventID, trait);
                } else {
                    EventDatabase.FindAndEndEvent(eventID);
                }
            }
        }
    }

    public void EndEvent(int eventId) {
        // Only positive IDs reach the database.
        if ((eventId != 0)&&(eventId > 0)) {
            EventDatabase.FindAndEndEvent(eventId);
        }
    }

    /// <summary>
    /// giveOrTake is passed through unchanged; TreatItem decides what it means.
    /// </summary>
    public void FoundItem(int itemID, int amount, bool giveOrTake) {
        inventoryManager.TreatItem(itemID, amount, giveOrTake);
    }
}
