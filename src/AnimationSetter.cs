/*
 * Drives an Animator's Idle, Walk, Run, Sit and Casual float parameters from public inspector
 * values. Start can pick random starting variants, and Update pushes any holder value that differs
 * from the last one sent.
 */
using UnityEngine;

public class AnimationSetter : MonoBehaviour {

	public bool random = false;
	public float idleAnimHolder = -1;

	public float maxIdle ;

	public float walkAnimHolder = -1;

	public float maxWalk ;

	public float runAnimHolder = -1;

	public float maxRun ;
	
	public float sitAnimHolder = -1;

	public float maxSit ;
	
	public float casualAnimHolder = -1;

	public float maxCasual ;

	Animator myAnimator;

	/// <summary>
	/// Last values pushed to the Animator. They start at -1 like the holders, so Update sends
	/// nothing until a holder changes, which keeps any random values chosen in Start.
	/// </summary>
	float _idleAnim = -1;
	float _walkAnim = -1;
	float _runAnim = -1;
	float _sitAnim = -1;
	float _casualAnim = -1;

	float idleAnim{
		set{
			_idleAnim = value;
			// The full value is stored but only its whole part is sent, so a holder of 2.8 sets
			// Idle to 2.
			myAnimator.SetFloat("Idle",(int)value);
		}
		get{
			return _idleAnim;
		}
	}

	float walkAnim{
		set{
			_walkAnim = value;
			myAnimator.SetFloat("Walk",(int)value);
		}
		get{
			return _walkAnim;
		}
	}

	float runAnim{
		set{
			_runAnim = value;
			myAnimator.SetFloat("Run",(int)value);
		}
		get{
			return _runAnim;
		}
	}

	float sitAnim{
		set{
			_sitAnim = value;
			myAnimator.SetFloat("Sit",(int)value);
		}
		get{
			return _sitAnim;
		}
	}

	float casualAnim{
		set{
			_casualAnim = value;
			myAnimator.SetFloat("Casual",(int)value);
		}
		get{
			return _casualAnim;
		}
	}

	// Use this for initialization
	void Start () {
		// Searched on this object and its children; every parameter write in this class uses it.
		myAnimator = gameObject.GetComponentInChildren<Animator>();
		// The float draw is truncated, so with maxIdle 3 a draw of 2.6 gives variant 2.
		if(random)
			myAnimator.SetFloat("Idle",(int)Random.Range(0,maxIdle));
		if(random)
			myAnimator.SetFloat("Walk",(int)Random.Range(0,maxWalk));
		if(random)
			myAnimator.SetFloat("Run",(int)Random.Range(0,maxRun));
		if(random)
			myAnimator.SetFloat("Sit",(int)Random.Range(0,maxSit));
		if(random)
			myAnimator.SetFloat("Casual",(int)Random.Range(0,maxCasual));
	}
	
	// Update is called once per frame
	void Update () {
		if(idleAnimHolder != _idleAnim)
			idleAnim = idleAnimHolder;
		if(walkAnimHolder != _walkAnim)
			walkAnim = walkAnimHolder;
		if(runAnimHolder != _runAnim)
			runAnim = runAnimHolder;
		if(sitAnimHolder != _sitAnim)
			sitAnim = sitAnimHolder;
		if(casualAnimHolder != _casualAnim)
			casualAnim = casualAnimHolder;
		
	}
}
