// Own helper class the first commit uses and lacks (BuildHouse_UIManager, ImageSelect_UIManager).
using UnityEngine;

public static class Global
{
	/// <summary>
	/// The first descendant of parent named childName, searched depth first and including inactive
	/// objects; null when there is none.
	/// </summary>
	public static GameObject FindChild(Transform parent, string childName)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == childName)
			{
				return child.gameObject;
			}
			GameObject found = FindChild(child, childName);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
