/*
 * Shared base for camera image effects: Start disables the component when image effects or the
 * assigned shader are unsupported, material is created lazily from the shader, and OnDisable
 * destroys it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")] // Hide script.
public class CC_Base : MonoBehaviour 
{
	public Shader shader;
	protected Material _material;

	protected virtual void Start()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
		if (!shader || !shader.isSupported)
		{
			enabled = false;
		}
	}

	protected Material material
	{
		get
		{
			if (_material == null)
			{
				_material = new Material(shader);
				_material.hideFlags = HideFlags.HideAndDontSave;
			}
			return _material;
		}
	}

    protected virtual void OnDisable()
	{
		if (_material)
		{
			DestroyImmediate(_material);
		}
    }
}
