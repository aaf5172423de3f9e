/*
 * Generic pair holding an animation name and a value of type T.
 */
using UnityEngine;


public class xAnimation <T>{

	public string animationName;
	public T animationValue;
	
	public xAnimation(string _animationName, T _animationValue)
	{
		animationName = _animationName;
		animationValue = _animationValue;
	}


}
