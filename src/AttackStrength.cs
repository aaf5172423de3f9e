/*
 * Six attack strengths; None is zero and so is the default value.
 */
using UnityEngine;


public enum AttackStrength
{
    None,
    Weak,
    Average,
    Strong,
    Magic,
    Elemental
}
