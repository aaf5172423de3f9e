/*
 * Copies the public fightAnimHolder value into the child Animator's Fight float each time it
 * differs from the last value applied.
 */
using UnityEngine;

public class FightAnimationSetter : MonoBehaviour {
    Animator myAnimator;

    public float fightAnimHolder = -1.0f;

    float _fightAnim = -1;
    float fightAnim
    {
        
        get
        {return _fightAnim;}
        set
        {
            _fightAnim = value;
            // The cast truncates toward zero, so 2.7 is sent as 2.
            myAnimator.SetFloat("Fight", (int)value);
        }
    }

// Use this for initialization
	void Start () {
        myAnimator = gameObject.GetComponentInChildren<Animator>();
    }
	
// Update is called once per frame
	void Update () {
		if (fightAnimHolder != _fightAnim)
        {
            fightAnim = fightAnimHolder;
        }
	}
}
