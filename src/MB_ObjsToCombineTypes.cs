/*
 * Three object filters; prefabOnly is zero and so is the default value.
 */
using UnityEngine;

public enum MB_ObjsToCombineTypes{

    prefabOnly,

    sceneObjOnly,

    dontCare
}
