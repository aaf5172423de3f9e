/// <summary>
/// Three output choices; bakeIntoSceneObject is zero and so is the default.
/// </summary>
public enum MB2_OutputOptions{ bakeIntoSceneObject, bakeMeshAssetsInPlace, bakeIntoPrefab }
