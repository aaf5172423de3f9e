using UnityEngine;

/// <summary>
/// Each LateUpdate pushes parameterState into the Animator bool parameterName, writing only on
/// change; an empty name does nothing.
/// </summary>
public class manipulateAnimation : MonoBehaviour {
	
	private Animator myAnimator;
	
	public string parameterName = string.Empty;
	public bool parameterState = false;
	
	void Start(){
		myAnimator = GetComponent<Animator>();
		
	}
	
	void LateUpdate (){
		if(parameterName != string.Empty){
			if(parameterState != myAnimator.GetBool(parameterName)){
				myAnimator.SetBool(parameterName,parameterState);
			}
		}
	}
}
