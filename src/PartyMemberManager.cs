using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using RM;

/**
	* PartyMemberManager is a singleton class that handle the database interactions for the PartyMember instances.
	* 
	* The data that is stored here is used to display friends in a user's party, manage friend requests, as well as store 
	* the permission to party members can cast skills in combat.
	*/
public class PartyMemberManager : BaseDbManager
{
    private static PartyMemberManager Manager;

    #region Singleton

    public static PartyMemberManager Instance()
    {
        // make sure the instance is found or created
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(PartyMemberManager)) as PartyMemberManager;
            if (!Manager)
            {
                Debug.LogError("There needs to be one active PartyMemberManager script on a GameObject in your scene.");
            }
        } 

        return Manager;
    }

    #endregion

    #region Save/Retrieve DB Method
    /**
       * Method used to save a party member to the DB and return its id
       */
    public IEnumerator SavePartyMember(Action< decimal> id, PartyMember partyMember)
    {
        yield return StartCoroutine(SaveObjectAndFindIDDecimal("party_member", partyMember.toJson(), ResourceManager.PARTY_MEMBER_CREATE_URL, id));
    }

    #endregion
}
