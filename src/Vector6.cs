/*
 * Six float components set together by the constructor; the struct defines no vector arithmetic.
 */
using UnityEngine;

public struct Vector6
{
	public float x;
	public float y;
	public float z;
	public float w;
	public float u;
	public float v;
	
	public Vector6(float x, float y, float z, float w, float u, float v)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
		this.u = u;
		this.v = v;
	}
}
