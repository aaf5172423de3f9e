using UnityEngine;
using System.Collections;

class AnimateTiledTexture : MonoBehaviour
{
   int index = 0;
   public int columns = 2;
   public int rows = 2;
   public float framesPerSecond = 10f;

   // Use this for initialization
   void Start()
   {
       StartCoroutine(updateTiling());
   
       // Set the scale of the texture.  Only needs to be done once
       var size = new Vector2(1.0f / columns, 1.0f / rows);
       // Each frame covers 1/columns by 1/rows of the sheet; a 2x2 sheet gives 0.5 by 0.5.
       GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", size);
   }

   IEnumerator updateTiling()
   {
       while (true)
       {
           // Move to the next index
           index++;
           // Wraps after rows*columns frames, so a 2x2 sheet shows frames 1, 2, 3, 0 and repeats.
           if (index >= rows * columns)
           index = 0;
    
           // build offset
           Vector2 offset = new Vector2((float)index / columns - index / columns, (float)(index / columns) / rows);      
       
           GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
       
           yield return new WaitForSeconds(1.0f / framesPerSecond);
       }
   }
}
