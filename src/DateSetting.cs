/*
 * Extension methods that change one component of a Transform's position, rotation or scale, a
 * Rigidbody's velocity, or a Material's alpha, and leave the other components as they were. Each
 * one reads the current vector, builds a new one with the single value replaced, and assigns it
 * back.
 */
using UnityEngine;

public static class DateSetting
{
	/// <summary>
	/// Transform.localPosition returns a Vector3 copy, so assigning to localPosition.x directly
	/// does not compile. The whole vector is rebuilt and reassigned instead. Values are relative to
	/// the parent.
	/// </summary>
	public static void SetLocalPositionX(this Transform transform,float x)
	{
		Vector3 v3 = new Vector3(x,transform.localPosition.y,transform.localPosition.z);
		transform.localPosition=v3;
	}
	
	public static void SetLocalPositionY(this Transform transform,float y)
	{
		Vector3 v3 = new Vector3(transform.localPosition.x,y,transform.localPosition.z);
		transform.localPosition=v3;
	}
	
	public static void SetLocalPositionZ(this Transform transform,float z)
	{
		Vector3 v3 = new Vector3(transform.localPosition.x,transform.localPosition.y,z);
		transform.localPosition=v3;
	}
	
	/// <summary>
	/// Works in world space. With an unrotated, unscaled parent at x 5, SetPositionX(0) puts the
	/// object at world x 0, which is local x -5.
	/// </summary>
	public static void SetPositionX(this Transform transform,float x)
	{
		Vector3 v3 = new Vector3(x,transform.position.y,transform.position.z);
		transform.position=v3;
	}
	
	public static void SetPositionY(this Transform transform,float y)
	{
		Vector3 v3 = new Vector3(transform.position.x,y,transform.position.z);
		transform.position=v3;
	}
	
	public static void SetPositionZ(this Transform transform,float z)
	{
		Vector3 v3 = new Vector3(transform.position.x,transform.position.y,z);
		transform.position=v3;
	}
	
	
	/// <summary>
	/// The other two angles are read back from Unity's stored rotation, which reports them in the 0
	/// to 360 range. A y set earlier as -90 is therefore written back as 270, which is the same
	/// rotation.
	/// </summary>
	public static void SetLocalEulerAnglesX(this Transform transform,float x)
	{
		Vector3 v3 = new Vector3(x,transform.localEulerAngles.y,transform.localEulerAngles.z);
		transform.localEulerAngles=v3;
	}
	
	public static void SetLocalEulerAnglesY(this Transform transform,float y)
	{
		Vector3 v3 = new Vector3(transform.localEulerAngles.x,y,transform.localEulerAngles.z);
		transform.localEulerAngles=v3;
	}
	
	public static void SetLocalEulerAnglesZ(this Transform transform,float z)
	{
		Vector3 v3 = new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,z);
		transform.localEulerAngles=v3;
	}
	
	/// <summary>
	/// World-space counterpart of the local Euler setters, so the result depends on the parent's
	/// rotation.
	/// </summary>
	public static void SetEulerAnglesX(this Transform transform,float x)
	{
		Vector3 v3 = new Vector3(x,transform.eulerAngles.y,transform.eulerAngles.z);
		transform.eulerAngles=v3;
	}
	
	public static void SetEulerAnglesY(this Transform transform,float y)
	{
		Vector3 v3 = new Vector3(transform.eulerAngles.x,y,transform.eulerAngles.z);
		transform.eulerAngles=v3;
	}
	
	public static void SetEulerAnglesZ(this Transform transform,float z)
	{
		Vector3 v3 = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,z);
		transform.eulerAngles=v3;
	}
	
	
	/// <summary>
	/// Only local scale is writable on a Transform, so these setters work on localScale.
	/// </summary>
	public static void SetLocalScaleX(this Transform transform,float x)
	{
		Vector3 v3 = new Vector3(x,transform.localScale.y,transform.localScale.z);
		transform.localScale=v3;
	}
	
	public static void SetLocalScaleY(this Transform transform,float y)
	{
		Vector3 v3 = new Vector3(transform.localScale.x,y,transform.localScale.z);
		transform.localScale=v3;
	}
	
	public static void SetLocalScaleZ(this Transform transform,float z)
	{
		Vector3 v3 = new Vector3(transform.localScale.x,transform.localScale.y,z);
		transform.localScale=v3;
	}
	
	/// <summary>
	/// Replaces one velocity component outright. For example, setting y to 0 stops vertical motion
	/// and keeps the horizontal speed.
	/// </summary>
	public static void SetVelocityX(this Rigidbody rigidbody,float x)
	{
		Vector3 v3 = new Vector3(x,rigidbody.velocity.y,rigidbody.velocity.z);
		rigidbody.velocity=v3;
	}
	
	public static void SetVelocityY(this Rigidbody rigidbody,float y)
	{
		Vector3 v3 = new Vector3(rigidbody.velocity.x,y,rigidbody.velocity.z);
		rigidbody.velocity=v3;
	}
	
	public static void SetVelocityZ(this Rigidbody rigidbody,float z)
	{
		Vector3 v3 = new Vector3(rigidbody.velocity.x,rigidbody.velocity.y,z);
		rigidbody.velocity=v3;
	}
	
	/// <summary>
	/// Adds to one velocity component. A velocity of (1, 2, 3) with AddVelocityY(5) becomes (1, 7,
	/// 3).
	/// </summary>
	public static void AddVelocityX(this Rigidbody rigidbody,float x)
	{
		Vector3 v3 = new Vector3(rigidbody.velocity.x+x,rigidbody.velocity.y,rigidbody.velocity.z);
		rigidbody.velocity=v3;
	}
	
	public static void AddVelocityY(this Rigidbody rigidbody,float y)
	{
		Vector3 v3 = new Vector3(rigidbody.velocity.x,rigidbody.velocity.y+y,rigidbody.velocity.z);
		rigidbody.velocity=v3;
	}
	
	public static void AddVelocityZ(this Rigidbody rigidbody,float z)
	{
		Vector3 v3 = new Vector3(rigidbody.velocity.x,rigidbody.velocity.y,rigidbody.velocity.z+z);
		rigidbody.velocity=v3;
	}
	
	/// <summary>
	/// Reads Material.color and writes it back with only alpha changed, so a = 0.5 on opaque white
	/// gives (1, 1, 1, 0.5). Whether the transparency shows depends on the material's shader.
	/// </summary>
	public static void SetColorA(this Material matrial,float a)
	{
		Color color = new Color(matrial.color.r,matrial.color.g,matrial.color.b,a);
		matrial.color=color;
	}
}
