/*
 * When this object's collider is clicked, plays the attack animation on objectToAnimate and then
 * idle, waits 0.4 seconds, and spawns effectToPlay near it with a self-destruct component
 * attached.
 */
using UnityEngine;
using System.Collections;

public class Button : MonoBehaviour {
    
    public Transform effectToPlay;
    public Transform objectToAnimate;
    void OnMouseDown()
    {
        StartCoroutine(PlayEffect());
    }

    IEnumerator PlayEffect()
    {
        objectToAnimate.GetComponent<Animation>().Play("attack");
        objectToAnimate.GetComponent<Animation>().PlayQueued("idle");
        yield return new WaitForSeconds(0.4f);
        float distance = -10;
        // The distance is negative, so the effect appears 10 units behind the object's facing
        // direction; it is then shifted up 1.2 and by -1.5 on world x.
        Vector3 effectPos = objectToAnimate.transform.position + objectToAnimate.transform.forward * distance;
        effectPos.y += 1.2f;
        effectPos.x += -1.5f;
        Transform effect = Instantiate(effectToPlay, effectPos, Quaternion.identity) as Transform;
        effect.gameObject.AddComponent<EffectSelfDestruct>();
    }

}
