/*
 * Fades in the first material of each child skinned mesh renderer, and of a mesh renderer on this
 * object if one exists, by raising its alpha 0.3 per second in every late update until it reaches
 * 1.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {

    SkinnedMeshRenderer[] skinnedMaterialHolder;
    
    float lastTime;

    Material matHolder;

// Use this for initialization
    void Start () {

        skinnedMaterialHolder = GetComponentsInChildren<SkinnedMeshRenderer>();

        Material[] materials = new Material[skinnedMaterialHolder.Length];
        for(int i=0;i<skinnedMaterialHolder.Length;i++)
        {
            materials[i] = skinnedMaterialHolder[i].materials[0];
        }

        lastTime = Time.time; 
	}

// Update is called once per frame
    void LateUpdate () {
        for (int i=0 ; i < skinnedMaterialHolder.Length;i++)
        {   
            Color color = skinnedMaterialHolder[i].materials[0].color;
            // Only materials below full opacity are changed, so an alpha starting at 0 reaches 1
            // after about 3.3 seconds and may end slightly above 1.
            if(color.a < 1)
            {
                matHolder = skinnedMaterialHolder[i].materials[0];
                skinnedMaterialHolder[i].materials[0].SetColor("_Color", new Color(matHolder.color.r, matHolder.color.g,
                    matHolder.color.b,matHolder.color.a+(0.3f*Time.deltaTime)));
            }

            
        }

        // The same fade applies to a mesh renderer on this object itself, only when one is
        // attached.
        if(GetComponent<MeshRenderer>() != null)
        {
            Color color = GetComponent<MeshRenderer>().materials[0].color;

            if(color.a < 1)
            {
                matHolder = GetComponent<MeshRenderer>().materials[0];
                GetComponent<MeshRenderer>().materials[0].SetColor("_Color", new Color(matHolder.color.r, matHolder.color.g,
                    matHolder.color.b, matHolder.color.a + (0.3f * Time.deltaTime)));
            }

        }


	}

}
