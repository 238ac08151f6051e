/*
 * Extension methods on Transform that replace one or two components of localPosition and keep the
 * rest, by building a new Vector3 and assigning it whole, since a component of the returned struct
 * can't be set on its own.
 */
using UnityEngine;

public static class ExtensionTransform
{
	public static void SetWithCurrentZ(this Transform trans, Vector3 position)
	{
		// Only x and y come from position; its z is ignored and the current local z is kept.
		Vector3 newPos = new Vector3(position.x, position.y, trans.localPosition.z);
		trans.localPosition = newPos;
	}

	public static void SetX(this Transform trans, float x)
	{
		Vector3 newPos = new Vector3(x, trans.localPosition.y, trans.localPosition.z);
		trans.localPosition = newPos;
	}

	public static void SetY(this Transform trans, float y)
	{
		Vector3 newPos = new Vector3(trans.localPosition.x, y, trans.localPosition.z);
		trans.localPosition = newPos;
	}

	public static void SetZ(this Transform trans, float z)
	{
		Vector3 newPos = new Vector3(trans.localPosition.x, trans.localPosition.y, z);
		trans.localPosition = newPos;
	}
}
