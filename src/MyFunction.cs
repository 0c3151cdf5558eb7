/*
 * Static helpers for angle and distance math on the XY plane, delayed callbacks through
 * coroutines, string escaping, MD5 hex digests and HSV to RGB color conversion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MyFunction
{	
	//求两个点相对于全局坐标系的X轴夹角（180制)
	public static float Angle180(Vector3 direction)
	{		
		// Vector3.Angle is unsigned (0 to 180), so the sign of y picks the half. Direction (0, -1)
		// gives -90 here and 270 in Angle360. direction is a value copy, so zeroing z leaves the
		// caller's vector alone.
		direction.z = 0;
		if (direction.y >= 0)
			return Vector3.Angle(direction, Vector3.right);		
		else
			return Vector3.Angle(direction, Vector3.right) * -1;
	}	
	//求两个点相对于全局坐标系的X轴夹角（360制)
	public static float Angle360(Vector3 direction)
	{			
		direction.z = 0;
		if (direction.y >= 0)
			return Vector3.Angle(direction, Vector3.right);
		else
			return 360 - Vector3.Angle(direction, Vector3.right);
		
	}			
	//求两个点之间的距离，不考虑Z轴
	public static float Distance(Vector3 pos1, Vector3 pos2)
	{
		// z is dropped, so (0, 0, 5) and (3, 4, -2) are 5 apart.
		pos1.z = 0;
		pos2.z = 0;
		return (pos1 - pos2).magnitude;		
	}			
	public static IEnumerator DelayDo(Action action, float DelayTime)
	{		
		// Runs only when passed to StartCoroutine, and the wait follows scaled game time.
		yield return new WaitForSeconds(DelayTime);
		action();
	}
		
	/// <summary>
	/// 转换String到Unicode
	/// </summary>
	/// <param name="s"></param>
	/// <returns></returns>
	public static String S2U8(String s)
	{
		if (s == null) return null;
		string strUnicode = null;
		foreach (char c in s)
		{
			strUnicode += @"\u" + ((int)c).ToString("x4");
		}
		return WWW.EscapeURL(strUnicode);
	}
	
	/// <summary>
	/// MD5加密方法
	/// </summary>
	/// <param name="input"></param>
	/// <returns></returns>
	public static string Md5Sum(string input)
	{
		System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
		// ASCII encoding turns characters outside ASCII into '?' before hashing. The result is
		// always 32 uppercase hex digits.
		byte[] inputBytes = Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// HSV转换成RGB
	/// </summary>
	/// <param name="h"></param>
	/// <param name="s"></param>
	/// <param name="v"></param>
	/// <returns></returns>
	public static Color HSVtoRGB(float h, float s, float v)
	{
		int i;
		float mR, mG, mB, f, p, q, t;

		if (s == 0f)
		{
			return new Color(v, v, v, 1f);
		}
		// h is in degrees. For h = 120, s = 1, v = 1: sector 2, f = 0, p = 0, t = 0, giving (0, 1,
		// 0). Sector 5, and any h below 0 or at least 360, falls to the default case.
		h /= 60.0f;
		i = (int)Mathf.Floor(h);
		f = h - i;
		p = v * (1.0f - s);
		q = v * (1.0f - s * f);
		t = v * (1.0f - s * (1.0f - f));
		switch (i)
		{
			case 0:
				mR = v;
				mG = t;
				mB = p;
				break;
			case 1:
				mR = q;
				mG = v;
				mB = p;
				break;
			case 2:
				mR = p;
				mG = v;
				mB = t;
				break;
			case 3:
				mR = p;
				mG = q;
				mB = v;
				break;
			case 4:
				mR = t;
				mG = p;
				mB = v;
				break;
			default:
				mR = v;
				mG = p;
				mB = q;
				break;
		}
		return new Color(mR, mG, mB, 1f);
	}
}
