/*
 * Reads and writes game data as files. NPC dialogue trees and shop stock live under Unity's
 * StreamingAssets folder, and character records are stored as JSON. A gamelog of timestamped
 * stories and a one-entry party file sit in folders named by ResourceManager constants. Each
 * Load/Save pair shares one format, so a field renamed on one side must be renamed on the other.
 * FileManager keeps no fields: all state lives in the files, and each save rewrites its whole
 * file. Dialogue and shop saves only overwrite files that already exist, while character, gamelog
 * and party writers create theirs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using RM;
using UM;
using UnityEngine;

namespace FM
{
    /// <summary>
    /// Compares FileInfo objects by their FullName string alone, using case-sensitive ordinal
    /// string equality. Two instances for the same path count as equal, but paths differing only in
    /// letter case do not. Both methods dereference their arguments, so null entries throw.
    /// </summary>
    public class FileInfoEqualityComparer : IEqualityComparer<FileInfo>
    {
        public FileInfoEqualityComparer()
        {
        }

        public bool Equals( FileInfo x, FileInfo y)
        {
            return x.FullName.Equals(y.FullName);
        }

        /// <summary>
        /// Hashes the same FullName string that Equals compares, so equal items always produce
        /// equal hashes, as HashSet and Dictionary require.
        /// </summary>
        public int GetHashCode(FileInfo obj)
        {
            return obj.FullName.GetHashCode();
        }
    }

    public static class FileManager
    {
        /// <summary>
        /// Builds an NPC's dialogue trees from StreamingAssets/Dialogue/&lt;lowercased
        /// npcName&gt;_dialogue.json and returns null when the file or its "dialogue" key is
        /// missing. The expected shape is {"activeDialogueTree": n, "dialogue": [{"dialogueTree":
        /// [line, ...], "dialogueTreeIndex": n}, ...]}, which is what SaveNpcDialogue writes. JSON
        /// of the wrong type makes the casts throw rather than return null.
        /// </summary>
        public static List<DialogueTree> LoadDialogueFromFile(NPC npc)
        {
            string jsonString = null;
            string filePath = Path.Combine(Application.streamingAssetsPath, 
                "Dialogue/" + npc.npcName.ToLower() + "_dialogue.json");

            List<DialogueTree> newDialogueTrees = new List<DialogueTree>();
            // The tree, line and choice objects are created once here. Each is replaced with a
            // fresh one right after it is added to its list, so no two entries share an instance.
            DialogueTree newDialogueTree = new DialogueTree(npc.npcName);
            Dialogue newDialogue = new Dialogue();
            Choice newChoice = new Choice();

            // Holds the event for the choice being built. It is reset to 0 after every choice, so
            // one choice's event never carries over to the next.
            int nextQuestEvent = 0;

            if (!File.Exists(filePath))
            {
                Debug.LogWarning("File does not exist.");
                return null;
            }

            jsonString = File.ReadAllText(filePath);
            // The root of the file must be a JSON object, or this cast throws.
            var jsonObject = (JsonObject) SimpleJson.DeserializeObject(jsonString);

            if (jsonObject.ContainsKey("activeDialogueTree"))
            {
                // Written straight onto the npc before the "dialogue" key is checked, so the index
                // changes even when this method then returns null.
                npc.DialogueTreeIndex = Convert.ToInt32(jsonObject["activeDialogueTree"]);
            }
            
            JsonArray jsonArray = null;

            if (jsonObject.ContainsKey("dialogue"))
            {
                jsonArray = (JsonArray) jsonObject["dialogue"];
            }
            else
            {
                Debug.LogError("Missing 'dialogue' key in JSON file.");
                return null;
            }
            
            // Each array element is one tree. An element without "dialogueTree" still adds an
            // empty tree to the result.
            foreach( JsonObject dialogueTreeArray in jsonArray )
            {
                if (dialogueTreeArray.ContainsKey("dialogueTree"))
                {
                    JsonArray objectsArray = (JsonArray)dialogueTreeArray["dialogueTree"];
                    foreach (JsonObject dialogues in objectsArray)
                    {
                        // The "message", "text" and "event" keys are each optional; a missing one
                        // leaves that property as the new Dialogue had it.
                        if (dialogues.ContainsKey("message"))
                        {
                            newDialogue.MessageIndex = Convert.ToInt32(dialogues["message"]);
                        }
                            
                        if (dialogues.ContainsKey("text"))
                        {
                            newDialogue.MessageText = Convert.ToString(dialogues["text"]);
                        }
                        if (dialogues.ContainsKey("choices"))
                        {
                            // "choices" is an object keyed by choice text. Each value is either a
                            // bare number (the line index to move to) or an object {"index": n,
                            // "event": m}, e.g. {"Yes": 2, "Fight": {"index": 5, "event": 3}}.
                            JsonObject arrayOfChoices = (JsonObject) dialogues["choices"];
                            foreach( var item in arrayOfChoices.Keys )
                            {
                                if (arrayOfChoices[item] is JsonObject choice)
                                {
                                    // The object form must contain "index", or the lookup throws.
                                    // Its "event" is optional and otherwise stays 0.
                                    int indexToMove = Convert.ToInt32(choice["index"]);
                                    if (choice.ContainsKey("event"))
                                    {
                                        nextQuestEvent = Convert.ToInt32(choice["event"]);
                                    }
                                    newChoice = new Choice(item, indexToMove, nextQuestEvent);
                                }
                                else
                                {
                                    // A bare-number choice has no event of its own, so it takes
                                    // the line's "event" if the line has one, otherwise 0. In the
                                    // example above, under a line with "event": 7, "Yes" gets
                                    // event 7 while "Fight" keeps 3.
                                    if (dialogues.ContainsKey("event"))
                                    {
                                        nextQuestEvent = Convert.ToInt32(dialogues["event"]);
                                    }
                                    newChoice = new Choice(item, Convert.ToInt32(arrayOfChoices[item]), nextQuestEvent);
                                }

                                newDialogue.Choices.Add(newChoice);
                                nextQuestEvent = 0;
                            }
                        }

                        // The line's own event is read after its choices. SaveNpcDialogue uses 0
                        // here to mean no event.
                        if (dialogues.ContainsKey("event"))
                        {
                            newDialogue.DialogueEventID = Convert.ToInt32(dialogues["event"]);
                        }
                        
                        newDialogueTree.ListOfDialogueLines.Add(newDialogue);
                        newDialogue = new Dialogue();
                    }
                }
                
                // "dialogueTreeIndex" is optional per tree; without it the tree keeps whatever
                // index the DialogueTree constructor gave it.
                if (dialogueTreeArray.ContainsKey("dialogueTreeIndex"))
                {
                    newDialogueTree.DialogueTreeIndex = Convert.ToInt32(dialogueTreeArray["dialogueTreeIndex"]);
                }
                
                // Trees are returned in file order. Their DialogueTreeIndex values are read
                // separately and are not checked against position.
                newDialogueTrees.Add(newDialogueTree);
                newDialogueTree = new DialogueTree(npc.npcName);
            }
            
            return newDialogueTrees;
        }

        /// <summary>
        /// Loads a TextAsset through Resources.Load at Dialogue/&lt;npcName&gt;_dialogue, using
        /// npcName exactly as given (not lowercased), and returns its lines in order. When the
        /// asset is missing it logs an error and returns an empty list, never null.
        /// </summary>
        public static List<string> OldLoadDialogueFromFile(string npcName)
        {
            StringReader reader = null;

            TextAsset textAsset = null;
            
            string line = string.Empty;

            List<string> listString = new List<string>();

            textAsset = (TextAsset) Resources.Load("Dialogue/" + npcName + "_dialogue", typeof(TextAsset));
            if (textAsset != null)
            {
                reader = new StringReader(textAsset.text);
            }

            if (reader == null)
            {
                Debug.LogError("WARNING: No dialogue found for this NPC: " + npcName);
            }
            else
            {
                while ((line = reader.ReadLine()) != null)
                {
                    listString.Add(line);
                }
                reader.Close();
            }

            return listString;
        }

        /// <summary>
        /// Rewrites the NPC's dialogue JSON in the layout LoadDialogueFromFile reads, but only when
        /// that file already exists; otherwise it logs a warning and writes nothing.
        /// dialogueTreeIndex is saved as "activeDialogueTree". The whole file is replaced, so every
        /// tree to keep must be in dialogueTrees.
        /// </summary>
        public static void SaveNpcDialogue(string npcName, List<DialogueTree> dialogueTrees, int dialogueTreeIndex)
        {
            string filePath = Path.Combine(Application.streamingAssetsPath, 
                "Dialogue/" + npcName.ToLower() + "_dialogue.json");
            
            if (!File.Exists(filePath))
            {
                Debug.LogWarning("File does not exist.");
                return;
            }
            
            // The builder objects below follow the loader's pattern: each one is added to its
            // parent and then replaced with a new one.
            JsonObject mainObject = new JsonObject();
            mainObject.Add("activeDialogueTree", dialogueTreeIndex);
            JsonArray parentArray = new JsonArray();
            JsonObject firstObject = new JsonObject();
            JsonArray childArray = new JsonArray();
            JsonObject secondObject = new JsonObject();
            JsonObject choiceObject = new JsonObject();

            foreach (var dialogueTree in dialogueTrees)
            {
                foreach (var dialogue in dialogueTree.ListOfDialogueLines)
                {
                    secondObject.Add("message", dialogue.MessageIndex);
                    secondObject.Add("text", dialogue.MessageText);

                    // A line with no choices gets no "choices" key at all, which the loader
                    // accepts.
                    if (dialogue.Choices.Count != 0)
                    {
                        foreach (var choices in dialogue.Choices)
                        {
                            // Choice texts become keys of one JSON object, so each text may appear
                            // only once per line. A choice is first written as its bare index;
                            // when it has an event, that value is replaced by {"index", "event"},
                            // so an event of 0 is never saved. Traced through a reload,
                            // Choice("Yes", 2, 0) under a line with event 7 is saved as "Yes": 2
                            // and comes back with event 7.
                            choiceObject.Add(choices.ChoiceText, choices.IndexToMove);

                            if (choices.ChoiceEventID != 0)
                            {
                                JsonObject choiceEvent = new JsonObject();
                                choiceEvent.Add("index", choices.IndexToMove);
                                choiceEvent.Add("event", choices.ChoiceEventID);
                                choiceObject[choices.ChoiceText] = choiceEvent;
                            }
                        }

                        secondObject.Add("choices", choiceObject);
                        choiceObject = new JsonObject();
                    }

                    // As with choices, an event of 0 means no event and is left out of the file.
                    if (dialogue.DialogueEventID != 0)
                    {
                        secondObject.Add("event", dialogue.DialogueEventID);
                    }

                    childArray.Add(secondObject);
                    secondObject = new JsonObject();
                }

                firstObject.Add("dialogueTree", childArray);
                childArray = new JsonArray();
                firstObject.Add("dialogueTreeIndex", dialogueTree.DialogueTreeIndex);
                parentArray.Add(firstObject);
                firstObject = new JsonObject();
            }

            mainObject.Add("dialogue", parentArray);
            parentArray = new JsonArray();

            // SimpleJson.SerializeObject builds the whole document, and that text replaces the
            // file's contents in one write.
            File.WriteAllText(filePath, SimpleJson.SerializeObject(mainObject));
        }

        /// <summary>
        /// Reads shop stock from StreamingAssets/Shop/&lt;lowercased npcName&gt;_shop.txt, one item
        /// per line as name;type;amount;price, and returns null if the file is missing. The item
        /// itself comes from ItemManager by name. For example, "Sword;Weapon;1;100" on the file's
        /// third line gives amount 1, price 100 and linePos 2.
        /// </summary>
        public static List<ShopItem> LoadShopItemsFromFile(string npcName)
        {
            StringReader reader = null;
            string text = null;
            string filePath = Path.Combine(Application.streamingAssetsPath, 
                "Shop/" + npcName.ToLower() + "_shop.txt");

            string line = string.Empty;
            string[] values;
            List<ShopItem> itemList = new List<ShopItem>();
            int linePos = 0;
            ItemManager itemManager = ItemManager.GetInstance();
            Item item = new Item();

            if (!File.Exists(filePath))
            {
                Debug.LogWarning("File does not exist.");
                return null;
            }

            text = File.ReadAllText(filePath);
            
            reader = new StringReader(text);

            if (reader == null)
            {
                Debug.LogError("WARNING: No shop items found for this NPC: " + npcName);
            }
            else
            {
                while ((line = reader.ReadLine()) != null)
                {
                    ShopItem newItem = new ShopItem();
                    values = line.Split(';');
                    // values[1], the type, is not read. A line with fewer than four fields,
                    // including a blank line, throws IndexOutOfRangeException. A non-numeric
                    // amount or price throws FormatException from int.Parse.
                    item = itemManager.GetItemByItemName(values[0]);
                    newItem.thisItem = item;
                    newItem.amount = int.Parse(values[2]);
                    newItem.price = int.Parse(values[3]);
                    // linePos is the item's zero-based line number in the file.
                    newItem.linePos = linePos;

                    itemList.Add(newItem);
                    linePos++;
                    
                    item = new Item();
                }

                linePos = 0;
            }

            reader.Close();

            return itemList;
        }

        /// <summary>
        /// Writes each ShopItem as name;type;amount;price, one per line in list order, which is the
        /// format LoadShopItemsFromFile reads back. Only an existing file is overwritten; a missing
        /// one logs a warning. linePos is not saved, so list order alone sets each item's line on
        /// the next load.
        /// </summary>
        public static void SaveShopItemsToFile(string npcName, List<ShopItem> newItems)
        {
            string filePath = Path.Combine(Application.streamingAssetsPath, 
                "Shop/" + npcName.ToLower() + "_shop.txt");
            string[] text = new string[newItems.Count];

            if (!File.Exists(filePath))
            {
                Debug.LogWarning("File does not exist.");
                return;
            }

            for (int i = 0; i < newItems.Count; i++)
            {
                string line = 
                    newItems[i].thisItem.Name + ";" + 
                    newItems[i].thisItem.ItemType.ToString() + ";" +
                    newItems[i].amount + ";" + 
                    newItems[i].price;

                text[i] = line;
            }

            // WriteAllLines replaces the file, so items absent from newItems are dropped, and an
            // empty list leaves an empty file.
            File.WriteAllLines(filePath, text);
        }

        /// <summary>
        /// Writes a character to StreamingAssets/Characters/&lt;lowercased name&gt;.json. It
        /// creates the file if needed, but not the Characters folder. Enum values and dictionary
        /// keys are stored by their ToString names, which LoadStoredCharacterInformation parses
        /// back.
        /// </summary>
        public static void SaveStoredCharacterInformation(StoredCharacterInformation storedCharacterInformation)
        {
            string filePath = Path.Combine(Application.streamingAssetsPath, 
                "Characters/" + storedCharacterInformation.CharacterName.ToLower() + ".json");
            
            if (!File.Exists(filePath))
            {
                // Dispose closes the stream that File.Create opens, so the WriteAllText call below
                // can open the file.
                File.Create(filePath).Dispose();
            }
            
            JsonObject mainObject = new JsonObject();
            
            mainObject.Add("character_name", storedCharacterInformation.CharacterName);
            mainObject.Add("character_level", storedCharacterInformation.CharacterLevel);
            mainObject.Add("character_class", storedCharacterInformation.CharacterClass);
            mainObject.Add("character_alignment", storedCharacterInformation.CharacterAlignment.ToString());
            mainObject.Add("character_background", storedCharacterInformation.CharacterBackground.ToString());
            mainObject.Add("character_gold", storedCharacterInformation.CharacterGold);
            mainObject.Add("character_max_health", storedCharacterInformation.MaxHealth);
            mainObject.Add("character_health", storedCharacterInformation.Health);
            mainObject.Add("character_max_mana", storedCharacterInformation.MaxMana);
            mainObject.Add("character_mana", storedCharacterInformation.Mana);

            JsonObject personalityTraits = new JsonObject();
            foreach (var personality in storedCharacterInformation.CharacterPersonalityTraits)
            {
                // Each trait is keyed by its enum name, e.g. "Rational". The loader looks up
                // exactly eight such names.
                personalityTraits.Add(personality.Key.ToString(), personality.Value);
            }
            mainObject.Add("personality_traits", personalityTraits);
            
            JsonObject characterStats = new JsonObject();
            foreach (var stats in storedCharacterInformation.CharacterStats)
            {
                characterStats.Add(stats.Key.ToString(), stats.Value);
            }
            
            mainObject.Add("character_stats", characterStats);

            File.WriteAllText(filePath, SimpleJson.SerializeObject(mainObject));
        }

        /// <summary>
        /// Reads the file SaveStoredCharacterInformation writes. Every top-level key is required:
        /// the first missing one logs an error and the method returns null, discarding the partly
        /// filled object. Keys that are present but hold bad values throw instead, as do unknown
        /// enum names.
        /// </summary>
        public static StoredCharacterInformation LoadStoredCharacterInformation(string characterName)
        {
            string jsonString = null;
            string filePath = Path.Combine(Application.streamingAssetsPath, 
                "Characters/" + characterName.ToLower() + ".json");

            StoredCharacterInformation storedCharacterInformation = new StoredCharacterInformation();

            if (!File.Exists(filePath))
            {
                Debug.LogWarning("File does not exist.");
                return null;
            }

            jsonString = File.ReadAllText(filePath);
            var jsonObject = (JsonObject) SimpleJson.DeserializeObject(jsonString);

            if (jsonObject.ContainsKey("character_name"))
            {
                storedCharacterInformation.CharacterName = Convert.ToString(jsonObject["character_name"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_name' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_level"))
            {
                storedCharacterInformation.CharacterLevel = Convert.ToInt32(jsonObject["character_level"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_level' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_class"))
            {
                storedCharacterInformation.CharacterClass = Convert.ToString(jsonObject["character_class"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_class' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_alignment"))
            {
                // Enum.Parse is case-sensitive and accepts only names or numeric strings of
                // ResourceManager.Alignment; anything else throws.
                storedCharacterInformation.CharacterAlignment =
                    (ResourceManager.Alignment) Enum.Parse(typeof(ResourceManager.Alignment),
                        jsonObject["character_alignment"].ToString());
            }
            else
            {
                Debug.LogError("Missing: 'character_alignment' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_background"))
            {
                storedCharacterInformation.CharacterBackground =
                    (ResourceManager.Background) Enum.Parse(typeof(ResourceManager.Background),
                        jsonObject["character_background"].ToString());
            }
            else
            {
                Debug.LogError("Missing: 'character_background' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_gold"))
            {
                storedCharacterInformation.CharacterGold = Convert.ToInt32(jsonObject["character_gold"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_gold' key in JSON file.");
                return null;
            }
            
            // Health and its maximum are read as a pair, and both must be present. Nothing here
            // checks Health against MaxHealth.
            if (jsonObject.ContainsKey("character_max_health") &&
                jsonObject.ContainsKey("character_health"))
            {
                storedCharacterInformation.MaxHealth = Convert.ToInt32(jsonObject["character_max_health"]);
                storedCharacterInformation.Health = Convert.ToInt32(jsonObject["character_health"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_max_health' or 'character_health' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_max_mana") &&
                jsonObject.ContainsKey("character_mana"))
            {
                storedCharacterInformation.MaxMana = Convert.ToInt32(jsonObject["character_max_mana"]);
                storedCharacterInformation.Mana = Convert.ToInt32(jsonObject["character_mana"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_max_mana' or 'character_mana' key in JSON file.");
                return null;
            }

            if (jsonObject.ContainsKey("personality_traits"))
            {
                JsonObject personalityJson = (JsonObject) jsonObject["personality_traits"];

                // Only these eight traits are read and extra keys in the file are ignored. A
                // missing trait is not covered by ContainsKey, so its lookup throws.
                Dictionary<ResourceManager.PersonalityTrait, int> newPersonalityDictionary = new Dictionary<ResourceManager.PersonalityTrait, int>();
                
                newPersonalityDictionary.Add(ResourceManager.PersonalityTrait.Rational, Convert.ToInt32(personalityJson["Rational"]));
                newPersonalityDictionary.Add(ResourceManager.PersonalityTrait.Caring, Convert.ToInt32(personalityJson["Caring"]));
                
                newPersonalityDictionary.Add(ResourceManager.PersonalityTrait.Violent, Convert.ToInt32(personalityJson["Violent"]));
                newPersonalityDictionary.Add(ResourceManager.PersonalityTrait.Pacifist, Convert.ToInt32(personalityJson["Pacifist"]));
                
                newPersonalityDictionary.Add(ResourceManager.PersonalityTrait.Courageous, Convert.ToInt32(personalityJson["Courageous"]));
                newPersonalityDictionary.Add(ResourceManager.PersonalityTrait.Reluctant, Convert.ToInt32(personalityJson["Reluctant"]));
                
                newPersonalityDictionary.Add(ResourceManager.PersonalityTrait.Diplomatic, Convert.ToInt32(personalityJson["Diplomatic"]));
                newPersonalityDictionary.Add(ResourceManager.PersonalityTrait.Cunning, Convert.ToInt32(personalityJson["Cunning"]));

                storedCharacterInformation.CharacterPersonalityTraits = newPersonalityDictionary;
            }
            else
            {
                Debug.LogError("Missing: 'personality_traits' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_stats"))
            {
                JsonObject statsJson = (JsonObject) jsonObject["character_stats"];

                // The six stats follow the same pattern, matched by the enum names the save
                // writes.
                Dictionary<ResourceManager.Stats, int> newStatsDictionary = new Dictionary<ResourceManager.Stats, int>();

                newStatsDictionary.Add(ResourceManager.Stats.Strength, Convert.ToInt32(statsJson["Strength"]));
                newStatsDictionary.Add(ResourceManager.Stats.Vitality, Convert.ToInt32(statsJson["Vitality"]));

                newStatsDictionary.Add(ResourceManager.Stats.Agility, Convert.ToInt32(statsJson["Agility"]));
                newStatsDictionary.Add(ResourceManager.Stats.Reflex, Convert.ToInt32(statsJson["Reflex"]));
        
                newStatsDictionary.Add(ResourceManager.Stats.Intellect, 
                    Convert.ToInt32(statsJson["Intellect"]));
                    
                newStatsDictionary.Add(ResourceManager.Stats.Knowledge, 
                    Convert.ToInt32(statsJson["Knowledge"]));

                storedCharacterInformation.CharacterStats = newStatsDictionary;
            }
            else
            {
                Debug.LogError("Missing: 'character_stats' key in JSON file.");
                return null;
            }
            
            return storedCharacterInformation;
        }
        
        /// <summary>
        /// Writes the combat view of a character to Characters/&lt;lowercased name&gt;_combat.json,
        /// creating the file if needed. It holds the name, the health and mana pairs, the stats,
        /// the equipment keyed by ItemType name, and has_neutralizer.
        /// LoadCombatCharacterInformation reads it back.
        /// </summary>
        public static void SaveCombatCharacterInformation(CombatCharacterInformation combatCharacterInformation)
        {
            string filePath = Path.Combine(Application.streamingAssetsPath, 
                "Characters/" + combatCharacterInformation.CharacterName.ToLower() + "_combat.json");
            
            if (!File.Exists(filePath))
            {
                File.Create(filePath).Dispose();
            }
            
            JsonObject mainObject = new JsonObject();
            
            mainObject.Add("character_name", combatCharacterInformation.CharacterName);
            mainObject.Add("character_max_health", combatCharacterInformation.MaxHealth);
            mainObject.Add("character_health", combatCharacterInformation.Health);
            mainObject.Add("character_max_mana", combatCharacterInformation.MaxMana);
            mainObject.Add("character_mana", combatCharacterInformation.Mana);
            
            JsonObject characterStats = new JsonObject();
            foreach (var stats in combatCharacterInformation.CharacterStats)
            {
                characterStats.Add(stats.Key.ToString(), stats.Value);
            }
            
            mainObject.Add("character_stats", characterStats);
            
            JsonObject characterEquipment = new JsonObject();
            foreach (var equip in combatCharacterInformation.CharacterEquipment)
            {
                // Equipment keys come from ResourceManager.ItemType names; the loader reads back
                // only "Weapon" and "SndWeapon".
                characterEquipment.Add(equip.Key.ToString(), equip.Value);
            }
            
            mainObject.Add("character_equipment", characterEquipment);

            mainObject.Add("has_neutralizer", combatCharacterInformation.HasNeutralizer);
            
            File.WriteAllText(filePath, SimpleJson.SerializeObject(mainObject));
        }

        /// <summary>
        /// Reads the file SaveCombatCharacterInformation writes. The name, health, mana, stats and
        /// equipment keys are required, and each missing one logs an error and returns null.
        /// has_neutralizer is optional.
        /// </summary>
        public static CombatCharacterInformation LoadCombatCharacterInformation(string characterName)
        {
            string jsonString = null;
            string filePath = Path.Combine(Application.streamingAssetsPath, 
                "Characters/" + characterName.ToLower() + "_combat.json");

            CombatCharacterInformation combatCharacterInformation = new CombatCharacterInformation();
            
            if (!File.Exists(filePath))
            {
                Debug.LogWarning("File does not exist.");
                return null;
            }

            jsonString = File.ReadAllText(filePath);
            var jsonObject = (JsonObject) SimpleJson.DeserializeObject(jsonString);
            
            if (jsonObject.ContainsKey("character_name"))
            {
                combatCharacterInformation.CharacterName = Convert.ToString(jsonObject["character_name"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_name' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_max_health") &&
                jsonObject.ContainsKey("character_health"))
            {
                combatCharacterInformation.MaxHealth = Convert.ToInt32(jsonObject["character_max_health"]);
                combatCharacterInformation.Health = Convert.ToInt32(jsonObject["character_health"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_max_health' or 'character_health' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_max_mana") &&
                jsonObject.ContainsKey("character_mana"))
            {
                combatCharacterInformation.MaxMana = Convert.ToInt32(jsonObject["character_max_mana"]);
                combatCharacterInformation.Mana = Convert.ToInt32(jsonObject["character_mana"]);
            }
            else
            {
                Debug.LogError("Missing: 'character_max_mana' or 'character_mana' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_stats"))
            {
                JsonObject statsJson = (JsonObject) jsonObject["character_stats"];

                Dictionary<ResourceManager.Stats, int> newStatsDictionary = new Dictionary<ResourceManager.Stats, int>();

                newStatsDictionary.Add(ResourceManager.Stats.Strength, Convert.ToInt32(statsJson["Strength"]));
                newStatsDictionary.Add(ResourceManager.Stats.Vitality, Convert.ToInt32(statsJson["Vitality"]));

                newStatsDictionary.Add(ResourceManager.Stats.Agility, Convert.ToInt32(statsJson["Agility"]));
                newStatsDictionary.Add(ResourceManager.Stats.Reflex, Convert.ToInt32(statsJson["Reflex"]));
        
                newStatsDictionary.Add(ResourceManager.Stats.Intellect, 
                    Convert.ToInt32(statsJson["Intellect"]));
                    
                newStatsDictionary.Add(ResourceManager.Stats.Knowledge, 
                    Convert.ToInt32(statsJson["Knowledge"]));

                combatCharacterInformation.CharacterStats = newStatsDictionary;
            }
            else
            {
                Debug.LogError("Missing: 'character_stats' key in JSON file.");
                return null;
            }
            
            if (jsonObject.ContainsKey("character_equipment"))
            {
                JsonObject equipmentJson = (JsonObject) jsonObject["character_equipment"];
                // The equipment key must exist, but if either slot inside it is missing the method
                // still succeeds, and CharacterEquipment keeps the value the new object was
                // created with.
                if (equipmentJson.ContainsKey("Weapon") && equipmentJson.ContainsKey("SndWeapon"))
                {
                    Dictionary<ResourceManager.ItemType, int> newEquipmentDictionary =
                        new Dictionary<ResourceManager.ItemType, int>();

                    newEquipmentDictionary.Add(ResourceManager.ItemType.Weapon,
                        Convert.ToInt32(equipmentJson["Weapon"]));
                    
                    newEquipmentDictionary.Add(ResourceManager.ItemType.SndWeapon,
                        Convert.ToInt32(equipmentJson["SndWeapon"]));
                    
                    combatCharacterInformation.CharacterEquipment = newEquipmentDictionary;
                    
                }
            }
            else
            {
                Debug.LogError("Missing: 'character_equipment' key in JSON file.");
                return null;
            }

            if (jsonObject.ContainsKey("has_neutralizer"))
            {
                // Without this key, HasNeutralizer keeps its initial value.
                combatCharacterInformation.HasNeutralizer = Convert.ToBoolean(jsonObject["has_neutralizer"]);
            }
            
            return combatCharacterInformation;
        }
        
        //// Gamelog Section ////

        //write Gamelog file at Start of the game
        public static void WriteGamelogFile()
        {
            // Folder and file paths are joined by plain string concatenation, with no separator
            // added. Nothing happens when the file already exists, so an existing log is never
            // reset here.
            if (!File.Exists(ResourceManager.GAMELOG_FOLDER + ResourceManager.GAMELOG_FILE))
            {
                // The folder is created first because File.WriteAllText in
                // CreateDefaultGamelogStory does not create missing directories. Both branches
                // then write the same starting log.
                if (!Directory.Exists(ResourceManager.GAMELOG_FOLDER))
                {
                    Directory.CreateDirectory(ResourceManager.GAMELOG_FOLDER);
                    CreateDefaultGamelogStory();
                }
                else
                {
                    CreateDefaultGamelogStory();
                }
            }
        }

        //Write dummy gamelog file, first 
        private static void CreateDefaultGamelogStory()
        {
            // Overwrites the gamelog with a single starting story: {"Stories": [{"description":
            // ..., "date": ...}]}. AddNewStory, LoadGamelogFromFile and GetStoryByDescription read
            // this shape.
            string filePath = ResourceManager.GAMELOG_FOLDER + ResourceManager.GAMELOG_FILE;

            // create new dummy json object
            JsonObject newStory = new JsonObject();
            newStory.Add("description", "Started playing Adventure! The Paladin Order");
            // Uses local time. In a .NET custom format string "/" is replaced by the current
            // culture's date separator, so the saved text can differ between machines.
            newStory.Add("date", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));

            // add it into array list
            JsonArray newStoryArray = new JsonArray();
            newStoryArray.Add(newStory);

            // add array list to a reference key "Stories"
            JsonObject stories = new JsonObject();
            stories.Add("Stories", newStoryArray);

            //write all to file
            File.WriteAllText(filePath, SimpleJson.SerializeObject(stories));
        }

        //add new story to Gamelog
        public static void AddNewStory(string story_description)
        {
            // file.json path
            string filePath = ResourceManager.GAMELOG_FOLDER + ResourceManager.GAMELOG_FILE;

            // Needs both the file and its "Stories" key; otherwise it logs a warning and writes
            // nothing. Each call reads and rewrites the whole file.
            if (File.Exists(filePath))
            {
                string json = File.ReadAllText(filePath);
                JsonObject jsonObj = SimpleJson.DeserializeObject<JsonObject>(json);

                //get array list in the json file
                if (jsonObj.ContainsKey("Stories"))
                {
                    // Duplicates are found by exact, case-sensitive comparison after double-quote
                    // characters are removed from both sides. For example, a stored description
                    // Found "the key" blocks a new Found the key. The saved text keeps its quotes.
                    // Every stored story needs a "description" key, or the lazy query throws when
                    // Contains runs it.
                    JsonArray jsonArray = (JsonArray)jsonObj["Stories"];

                    // the descriptions of the stories in the file, "" removed
                    var descriptions_update = jsonArray.Cast<JsonObject>().Select(story => story["description"].ToString().Replace("\"", string.Empty));

                    //convert descripton char from "" to none
                    string description_string = story_description.Replace("\"", string.Empty);

                    //only add when no same duplicated story
                    if (descriptions_update.Contains(description_string) == false)
                    {
                        // create new dummy json object
                        JsonObject newStory = new JsonObject();
                        newStory.Add("description", story_description);
                        newStory.Add("date", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                        // add it into array list
                        jsonArray.Add(newStory);
                        //add it as reference key "Stories"
                        JsonObject oriFileStory = new JsonObject();
                        // A fresh root object holding the extended array replaces the file, so any
                        // top-level keys other than "Stories" are dropped.
                        oriFileStory.Add("Stories", jsonArray);
                        //write it back to the file
                        File.WriteAllText(filePath, SimpleJson.SerializeObject(oriFileStory));
                        Debug.Log("New story added to gamelog!");
                    }
                }
                else
                {
                    Debug.LogWarning("File does not have stories");
                    return;
                }
            }
            else
            {
                Debug.LogWarning("File does not exist.");
                return;
            }
        }

        //load old stories from file
        public static List<ScrollListItem> LoadGamelogFromFile()
        {
            // Returns the stories newest first: AddNewStory appends to the end and this loop walks
            // the array backwards. Each item's description is the story text, a newline, then its
            // date. A missing file or "Stories" key gives an empty list.
            List<ScrollListItem> gamelogs = new List<ScrollListItem>();
            string filePath = ResourceManager.GAMELOG_FOLDER + ResourceManager.GAMELOG_FILE;

            //check if file exist
            if (File.Exists(filePath))
            {
                string json = File.ReadAllText(filePath);
                JsonObject jsonObj = SimpleJson.DeserializeObject<JsonObject>(json);

                //get array list in the json file
                if (jsonObj.ContainsKey("Stories"))
                {
                    JsonArray jsonArray = (JsonArray)jsonObj["Stories"];
                    //read from the back
                    foreach (JsonObject obj in Enumerable.Reverse(jsonArray))
                    {
                        //add new ScrollListItem
                        ScrollListItem newStory = new ScrollListItem();

                        if (obj.ContainsKey("description"))
                        {
                            newStory.description = obj["description"].ToString();
                        }

                        if (obj.ContainsKey("date"))
                        {
                            newStory.description += "\n" + obj["date"].ToString();
                        }
                        gamelogs.Add(newStory);
                    }
                }
            }

            return gamelogs;
        }

        //get story Json object from file,filter with same status_description
        public static JsonObject GetStoryByDescription(string description)
        {
            // Returns the first story in file order whose stored description occurs inside the
            // argument, not the other way round. For example, a stored "Met the guard" matches the
            // argument "Met the guard at the gate". Returns null when nothing matches or the file
            // or key is missing. The object comes from a fresh parse, so changing it does not
            // change the file.
            JsonObject getStory = null;
            string filePath = ResourceManager.GAMELOG_FOLDER + ResourceManager.GAMELOG_FILE;

            if (File.Exists(filePath))
            {
                string json = File.ReadAllText(filePath);
                JsonObject jsonObj = SimpleJson.DeserializeObject<JsonObject>(json);

                if (jsonObj.ContainsKey("Stories"))
                {
                    JsonArray jsonArray = (JsonArray)jsonObj["Stories"];
                    foreach (JsonObject obj in jsonArray)
                    {
                        //find in the array list which. "description" key
                        if (obj.ContainsKey("description"))
                        {
                            string description_string = obj["description"].ToString();

                            //searching if file description is contains same as one we want
                            if (description.Contains(description_string))
                            {
                                getStory = obj;
                                break;
                            }
                        }
                    }
                }
            }
            return getStory;
        }
        
        //// Gamelog End ////
        
        public static void DeleteGameLogFile()
        {
            // The folder goes to Utils.DeleteDirectory only after the file is deleted. If the file
            // is already gone, neither step runs and the folder stays.
            string filePath = ResourceManager.GAMELOG_FOLDER + ResourceManager.GAMELOG_FILE;

            // remove file
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
                Utils.DeleteDirectory(ResourceManager.GAMELOG_FOLDER);
            }
        }

        //Based on Gamelog

        //// Skill Section ////

        //write Gamelog file at Start of the game
        public static void WriteSkillFile()
        {
            // Checks for and creates the gamelog folder and file by the same steps as
            // WriteGamelogFile, and touches no other file.
            if (!File.Exists(ResourceManager.GAMELOG_FOLDER + ResourceManager.GAMELOG_FILE))
            {
                if (!Directory.Exists(ResourceManager.GAMELOG_FOLDER))
                {
                    Directory.CreateDirectory(ResourceManager.GAMELOG_FOLDER);
                    CreateDefaultGamelogStory();
                }
                else
                {
                    CreateDefaultGamelogStory();
                }
            }
        }

        /* party skill file start here */
        public static void WritePartySkillFile(string link, string friendName, int skillID)
        {
            // Writes the party file only when it does not exist yet. Once written, its single
            // entry stays until DeletePartyFile removes it, and later calls with other arguments
            // change nothing.
            if (!File.Exists(ResourceManager.PARTY_FOLDER + ResourceManager.PARTY_FILE))
            {
                if (!Directory.Exists(ResourceManager.PARTY_FOLDER))
                {
                    Directory.CreateDirectory(ResourceManager.PARTY_FOLDER);
                    DummySkillParty(link, friendName, skillID);
                }
                else
                {
                    DummySkillParty(link, friendName, skillID);
                }
            }
        }

        //Write dummy party skill file, first 
        private static void DummySkillParty(string friendImageLink, string friendName, int skillID)
        {
            // Overwrites the party file with {"Friends": [{"friendImageLink", "friendName",
            // "skillID"}]}, a single entry built from the arguments.
            string filePath = ResourceManager.PARTY_FOLDER + ResourceManager.PARTY_FILE;

            // create new json object
            JsonObject newJsonObject = new JsonObject();
            newJsonObject.Add("friendImageLink", friendImageLink);
            newJsonObject.Add("friendName", friendName);
            newJsonObject.Add("skillID", skillID);

            // add it into array list
            JsonArray newStoryArray = new JsonArray();
            newStoryArray.Add(newJsonObject);

            // add array list to a reference key "Friends"
            JsonObject stories = new JsonObject();
            stories.Add("Friends", newStoryArray);
            //write all to file
            File.WriteAllText(filePath, SimpleJson.SerializeObject(stories));
        }

        //get dummy friend Json object from file
        public static JsonObject GetDummySkillParty()
        {
            // as it only has 1 dummy
            JsonObject getFriends = null;
            // Returns the first entry of "Friends", or null when the file, the key or any entries
            // are missing. The entry keeps the field names DummySkillParty wrote.
            string filePath = ResourceManager.PARTY_FOLDER + ResourceManager.PARTY_FILE;

            if (File.Exists(filePath))
            {
                string json = File.ReadAllText(filePath);
                JsonObject jsonObj = SimpleJson.DeserializeObject<JsonObject>(json);

                if (jsonObj.ContainsKey("Friends"))
                {
                    JsonArray jsonArray = (JsonArray)jsonObj["Friends"];
                    //get number 0 key in JSON array,as its dummy only
                    if (jsonArray.Count > 0)
                    {
                        getFriends = (JsonObject)jsonArray[0];
                    }
                }
            }
            return getFriends;
        }

        public static void DeletePartyFile()
        {
            // Follows the same steps as DeleteGameLogFile, for the party file and its folder.
            string filePath = ResourceManager.PARTY_FOLDER + ResourceManager.PARTY_FILE;

            // remove file
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
                Utils.DeleteDirectory(ResourceManager.PARTY_FOLDER);
            }
        }
    }
}
