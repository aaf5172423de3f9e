/*
 * Tracks a party of up to three slots for the Player component on the same game object. Awake
 * creates the slots, and every other method indexes Members as though they exist; an empty Name
 * marks a free slot. FormParty puts the player in slot 0 as leader with a partner in slot 1, Add
 * fills later free slots, and the Remove methods and Disband clear them. Members are found by name
 * or by Id. Slot 0 stores the player's MyStats object itself, not a copy.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using RPGBox.Beings;
using UnityEngine;

namespace RPGBox.Party
{
    [AdvancedInspector(true)]
    public class PartyController : MonoBehaviour
    {
        private const int MaxPartySize = 3;

        public bool InParty;

        /// <summary>
        /// The constructor argument sets only capacity. The list stays empty, and slot indexing
        /// throws, until Awake adds the entries.
        /// </summary>
        public List<PartyMember> Members = new List<PartyMember>(MaxPartySize);

        void Awake()
        {
            for (int i = 0; i < MaxPartySize; i++)
            {
                Members.Add(new PartyMember());
            }
        }

        /// <summary>
        /// Updates every slot whose name matches, not just the first.
        /// </summary>
        private void UpdateMembers(string _name, Stats _stats)
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name == _name)
                {
                    Members[i].Stats = _stats;
                }
            }
        }

        public void UpdateMembers(int _id, Stats _stats)
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Id == _id)
                {
                    Members[i].Stats = _stats;
                }
            }
        }

        /// <summary>
        /// Does nothing if a party exists already. Otherwise it overwrites slots 0 and 1 without
        /// checking them, and leaves slot 1's Id unchanged.
        /// </summary>
        public void FormParty(string firstMember, Stats firstStats)
        {
            if (InParty == true)
            {
                return;
            }

            Members[0].Name = GetComponent<Player>().Name;
            Members[1].Name = firstMember;
            Members[0].IsLeader = true;

            Members[0].Stats = GetComponent<Player>().MyStats;
            Members[1].Stats = firstStats;

            InParty = true;
        }

        /// <summary>
        /// Does the same as the name-only overload, and also records the partner's Id.
        /// </summary>
        public void FormParty(string firstMember, int id, Stats firstStats)
        {
            if (InParty == true)
            {
                return;
            }

            Members[0].Name = GetComponent<Player>().Name;
            Members[1].Name = firstMember;
            Members[1].Id = id;
            Members[0].IsLeader = true;

            Members[0].Stats = GetComponent<Player>().MyStats;
            Members[1].Stats = firstStats;

            InParty = true;
        }

        /// <summary>
        /// Handles only the leader's name. Any other name leaves the party as it is.
        /// </summary>
        public void LeaveParty(string name)
        {
            if (IsLeader(name))
            {
                // username is the party leader, so disband at this point
                Disband();
                return;
            }
        }

        /// <summary>
        /// Checks only slot 0. If SetLeader marks another slot, this returns false for that member.
        /// </summary>
        public bool IsLeader(string name)
        {
            if (Members[0].Name == name && Members[0].IsLeader == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the first slot with a matching name and clears the leader mark on every other name.
        /// If no name matches, nothing changes.
        /// </summary>
        public void SetLeader(string name)
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name == name)
                {
                    Members[i].IsLeader = true;

                    for (int j = 0; j < Members.Count; j++)
                    {
                        if (Members[j].Name != name)
                        {
                            Members[j].IsLeader = false;
                        }
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first match, or null if none. Passing string.Empty returns the Stats of the
        /// first free slot.
        /// </summary>
        public Stats Get(string _name)
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name == _name)
                {
                    return Members[i].Stats;
                }
            }

            return null;
        }

        public int GetCount()
        {
            int count = 0;

            for (int i = 0; i < Members.Count; i++)
            { 
                if (Members[i].Name != string.Empty)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the Id of the first slot marked as leader, or -1 when no slot is marked. Ids are
        /// set only by the Id overloads and Disband.
        /// </summary>
        public int GetPartyId()
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].IsLeader == true)
                {
                    return Members[i].Id;
                }
            }

            return -1;
        }

        public bool Contains(string _name)
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name == _name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns early only when slot 0 is neither the player nor a leader. The name goes into
        /// the first free slot; a full party drops it silently, and duplicate names are not
        /// checked.
        /// </summary>
        public void Add(string _name, Stats _stats)
        {
            if (Members[0].Name != GetComponent<Player>().Name && Members[0].IsLeader != true)
            {
                return;
            }

            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name == string.Empty)
                {
                    Members[i].Name = _name;
                    Members[i].Stats = _stats;
                    break;
                }
            }
        }

        public void Add(string _name, int _id, Stats _stats)
        {
            if (Members[0].Name != GetComponent<Player>().Name && Members[0].IsLeader != true)
            {
                return;
            }

            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name == string.Empty)
                {    
                    Members[i].Name = _name;
                    Members[i].Stats = _stats;
                    Members[i].Id  = _id;
                    break;
                }
            }
        }

        /// <summary>
        /// Clears every slot with this name but leaves its leader mark and Id.
        /// </summary>
        public void Remove(string _name)
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name == _name)
                {
                    Members[i].Name = string.Empty;
                    Members[i].Stats = new Stats();
                }
            }
        }

        public void RemoveId(int id)
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Id == id)
                {
                    Members[i].Name = string.Empty;
                    Members[i].Stats = new Stats();
                }
            }
        }

        /// <summary>
        /// Uses num directly as the index; after Awake, 0 to 2 are valid.
        /// </summary>
        public void RemoveAt(int num)
        {
            Members[num].Name = string.Empty;
            Members[num].Stats = new Stats();
        }

        /// <summary>
        /// Ends the party: every slot is cleared, with its leader mark and Id, so a new one can form.
        /// </summary>
        public void Disband()
        {
            for (int i = 0; i < Members.Count; i++)
            {
                Members[i].Name = string.Empty;
                Members[i].Stats = new Stats();
                Members[i].IsLeader = false;
                Members[i].Id = 0;
            }
            InParty = false;
        }


        public bool Full()
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name == string.Empty)
                {
                    return false;
                }
            }

            return true;
        }

        public bool Empty()
        {
            for (int i = 0; i < Members.Count; i++)
            {
                if (Members[i].Name != string.Empty)
                {
                    return false;
                }
            }

            return true;
        }

        [Serializable]
        public class PartyMember
        {
            public string Name = string.Empty;
            public Stats Stats = new Stats();
            public bool IsLeader;
            public int Id;
        }
    }
}
