/*
 * Destroys its GameObject on the first frame the attached Animation is not playing, even if it
 * never started.
 */
using RPGBox;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Items.Properties;
using RPGBox.Items.Instances;
using RPGBox.Items.Types;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class DestroyOnFinish : MonoBehaviour
{
    void Update()
    {   if(!GetComponent<Animation>().isPlaying)
        { Destroy(gameObject); }

    }
}
