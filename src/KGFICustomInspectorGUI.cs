/*
 * Single inspector drawing method taking an untyped object and whether it is a prefab.
 */
using UnityEngine;

public interface KGFICustomInspectorGUI
{
    void DrawInspectorGUI(object theObject, bool theIsPrefab);
}
