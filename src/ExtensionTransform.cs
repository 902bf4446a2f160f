using UnityEngine;

/// <summary>
/// Short forms for finding children by path ("Bg/RankBg/Label") and for setting one part of a
/// local position, scale or rotation while keeping the others.
/// </summary>
public static class ExtensionTransform
{
	/// <summary>
	/// The component T on the child at path, or null when the path or the component is missing.
	/// </summary>
	public static T Find<T>(this Transform t, string path) where T : Component
	{
		Transform child = t.Find(path);
		if (child == null)
		{
			return null;
		}
		return child.GetComponent<T>();
	}

	public static GameObject FindGo(this Transform t, string path)
	{
		Transform child = t.Find(path);
		if (child == null)
		{
			return null;
		}
		return child.gameObject;
	}

	public static UILabel FindLabel(this Transform t, string path)
	{
		return t.Find<UILabel>(path);
	}

	public static UISprite FindSprite(this Transform t, string path)
	{
		return t.Find<UISprite>(path);
	}

	public static UIWidget FindWidget(this Transform t, string path)
	{
		return t.Find<UIWidget>(path);
	}

	public static UITexture FindTexture(this Transform t, string path)
	{
		return t.Find<UITexture>(path);
	}

	/// <summary>
	/// Sets the local x, or moves it by x when isAdd is true.
	/// </summary>
	public static void SetLocalX(this Transform t, float x, bool isAdd = false)
	{
		Vector3 v = t.localPosition;
		v.x = isAdd ? v.x + x : x;
		t.localPosition = v;
	}

	/// <summary>
	/// Sets the local y, or moves it by y when isAdd is true.
	/// </summary>
	public static void SetLocalY(this Transform t, float y, bool isAdd = false)
	{
		Vector3 v = t.localPosition;
		v.y = isAdd ? v.y + y : y;
		t.localPosition = v;
	}

	public static void SetLocalXY(this Transform t, float x, float y)
	{
		Vector3 v = t.localPosition;
		v.x = x;
		v.y = y;
		t.localPosition = v;
	}

	public static void SetLocalScaleX(this Transform t, float x)
	{
		Vector3 v = t.localScale;
		v.x = x;
		t.localScale = v;
	}

	public static void SetLocalScaleY(this Transform t, float y)
	{
		Vector3 v = t.localScale;
		v.y = y;
		t.localScale = v;
	}

	public static void SetLocalScaleXY(this Transform t, float x, float y)
	{
		Vector3 v = t.localScale;
		v.x = x;
		v.y = y;
		t.localScale = v;
	}

	/// <summary>
	/// Sets the z part of the local rotation quaternion and normalises it, so from no rotation 1
	/// turns a quarter to the left (90 degrees) and -1 a quarter to the right: the brackets use
	/// this to lay an upright bar flat.
	/// </summary>
	public static void SetLocalRotatinZ(this Transform t, float z)
	{
		Quaternion q = t.localRotation;
		float len = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + z * z + q.w * q.w);
		t.localRotation = new Quaternion(q.x / len, q.y / len, z / len, q.w / len);
	}
}
