/*
 * Two renderer kinds; meshRenderer is zero and so is the default value.
 */
using UnityEngine;

public enum MB_RenderType{

    meshRenderer,

    skinnedMeshRenderer
}
