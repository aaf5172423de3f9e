/*
 * Models skill perks, grouped into branches, and two fixed trees of branches that perkTree's field
 * initializers build. A perk holds its cost, rank, level range and activation requirements.
 * forceActivatePerk switches a perk on by name without checking any of those requirements.
 */
using UnityEngine;
using RPGBox.Beings;

namespace RPGBox.Perks {
    public class perk {
        public string name, description;
        public int pointCost, rank;
        /// <summary>
        /// Starts false and is read and written through the activated property.
        /// </summary>
        private bool _activated = false;
        public int level = 1, maxLevel = 1;

        // activation requirements
        public Stats reqStats;
        public int reqLevel;
        public string[] perkRequirements;

        // constructor
        public perk(string _name, string _description, int _pointCost, int _rank) {
            name = _name;
            description = _description;
            pointCost = _pointCost;
            rank = _rank;
        }

        // getters & setters
        public bool activated { get { return _activated; } set { _activated = value; } }
    }

    public class perkBranch {
        public string branchName;
        public perk[] branchPerks;
        public RACE raceRequirement;
        public JOB jobRequirement;

        public perkBranch(string _branchName, perk[] _branchPerks) {
            branchName = _branchName;
            branchPerks = _branchPerks;
        }
    }

    [System.Serializable]
    public class perkTree {
        /// <summary>
        /// The index of each tree is the tree argument of forceActivatePerk: 0 for this one and 1
        /// for the warrior tree.
        /// </summary>
        public perkBranch[] cookingPerkTree = {new perkBranch("Baking Perks", new perk[] {
            new perk("Speed Baker", "Reduces time to create bake goods by half.", 2, 1),
            new perk("Diligent Chef", "Increases a foods rating based on how much time is spent cooking the food.", 1, 2)
        })};

        public perkBranch[] warriorPerkTree = {new perkBranch("Strength Perks", new perk[] {
            new perk("Heavy Handed", "Deals +20% for all power attacks.", 2, 1),
            new perk("Lone Warrior", "Increases defense by 100% when fighting alone.", 10, 8)
            }), new perkBranch("Acrobatic Perks", new perk[] {
            new perk("Effortless Movement", "Reduces move speed by 70%.", 2, 1),
            new perk("Leaper", "Jump over small buildings.", 10, 8)
        })
        };

        /// <summary>
        /// Any tree number other than 0 or 1 does nothing. The first perk whose name matches
        /// exactly is switched on, and an unknown name changes nothing.
        /// </summary>
        public void forceActivatePerk(string perkName, int tree) {
            switch (tree) {
                case 0:
                    for (int j = 0; j < cookingPerkTree.Length; j++) {
                        for (int i = 0; i < cookingPerkTree[j].branchPerks.Length; i++) {
                            if (cookingPerkTree[j].branchPerks[i].name == perkName) {
                                cookingPerkTree[j].branchPerks[i].activated = true;
                                return;
                            }
                        }
                    }
                    break;
                case 1:
                    for (int x = 0; x < warriorPerkTree.Length; x++) {
                        for (int i = 0; i < warriorPerkTree[x].branchPerks.Length; i++) {
                            if (warriorPerkTree[x].branchPerks[i].name == perkName) {
                                warriorPerkTree[x].branchPerks[i].activated = true;
                                return;
                            }
                        }
                    }
                    break;
            }
        }
    }
}
