/*
 * Holds stateless name filters and a position selector whose signatures fit LINQ Where and Select
 * calls.
 */
using UnityEngine;
using System.Linq;

public class MapDataWriter : MonoBehaviour
{
	private static bool StartingPointFilter(Transform t)
	{
		return t.gameObject.name == "StartingPoint";
	}

	private static Vector3 GetPosition(Transform t)
	{
		return t.position;
	}

	private static bool NoMovementZoneFilter(SphereCollider t)
	{
		return t.gameObject.name == "NoMovementZone";
	}

	private static bool ResourceFilter(Transform t)
	{
		// Substring match, so any name containing Resource passes, unlike the exact-name filters
		// above.
		return t.gameObject.name.Contains("Resource");
	}
}
