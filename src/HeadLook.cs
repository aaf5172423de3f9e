/*
 * Drives the Animator's head look-at in the IK pass: a character whose root is tagged "Player"
 * looks in front of the scene object tagged "lookAt", and any other character looks at the point
 * last given to SetLookPos.
 */
using UnityEngine;

public class headlook : MonoBehaviour
{
    ThirdPersonCamera theCam;
    Animator animator;
    Transform transformLookat;
    Vector3 currentNetworkLookPosition = new Vector3();
    // Use this for initialization
    void Awake()
    {
        animator = GetComponent<Animator>();
        transformLookat = GameObject.FindWithTag("lookAt").transform;
    }

    public void OnAnimatorIK(int layerIndex)
    {
        if (transform.root.tag == "Player")
        {
            // TransformPoint maps the lookAt object's local (0,0,1) into world space, so the head
            // follows that object's facing.
            animator.SetLookAtPosition(transformLookat.TransformPoint(Vector3.forward));
            animator.SetLookAtWeight(0.8f);
        }
        else
        {
            animator.SetLookAtPosition(currentNetworkLookPosition);
            animator.SetLookAtWeight(0.8f);
        }
    }
    public Vector3 GetLookPos()
    {
        return transformLookat.TransformPoint(Vector3.forward);
    }
    public void SetLookPos(Vector3 newPos)
    {
        currentNetworkLookPosition = newPos;
    }
}
