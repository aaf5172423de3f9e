using UnityEngine;
using System;
using System.Collections.Generic;
using RPGBox.Items;
using RPGBox.Beings;

namespace RPGBox.Magic
{
    [Serializable]
    public class Spell
    {
        /// <summary>
        /// Global registry of spells; FindSpell only looks here.
        /// </summary>
        public static List<Spell> spellList = new List<Spell>();

        public string description;                  //The description of the spell

        public string name = string.Empty;          //Spell name
        public int level;                           //Required player level      
        public int damage = 1;                      //What is the spell's base damage?
        public ELEMENTS wave;                       //What element wave the spell is using
        public SIZE size;                           //What is the size of the spell
        public SPELL_TYPE type;                     //Is this a projectile or totem type spell?
        public float lastCastTime;                  //The last time you cast this spell

        public float coolDown;                      //How long is the cooldown on this spell?
        public int cost;                            //How much is the spell cost in SP to cast

        public System.Action cast;                  //Function that will execute when cast

        public Texture2D Icon;                      //The spell's image icon

        /// <summary>
        /// Linear search by exact name; returns the first match or null when not found.
        /// </summary>
        public static Spell FindSpell(string _name)
        {
            for (int i = 0; i < spellList.Count; i++)
            {
                if (spellList[i].name == _name)
                {
                    return spellList[i];
                }
            }

            return null;
        }
    }
}
