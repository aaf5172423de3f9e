/// <summary>
/// Four lightmap and UV2 choices; preserve_current_lightmapping is the default value.
/// </summary>
public enum MB2_LightmapOptions
{ 
	preserve_current_lightmapping,
	ignore_UV2,
    copy_UV2_unchanged,
    generate_new_UV2_layout
}
