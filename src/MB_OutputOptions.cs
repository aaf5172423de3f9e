/*
 * Four output choices, ordered differently from MB2_OutputOptions, so their integers differ.
 */
using UnityEngine;

public enum MB_OutputOptions{

    bakeIntoPrefab,

    bakeMeshsInPlace,

    bakeTextureAtlasesOnly,

    bakeIntoSceneObject
}
