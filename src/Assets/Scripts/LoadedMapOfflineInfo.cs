/*
 * Holds a pathfinding grid and a sequence of static obstacle colliders, both fixed at
 * construction.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class LoadedMapOfflineInfo
{
	public readonly StaticGrid PathfindingGrid;
	public readonly IEnumerable<Collider> StaticObstalces;

	public LoadedMapOfflineInfo(StaticGrid grid, IEnumerable<Collider> obstacles)
	{
		PathfindingGrid = grid;
		StaticObstalces = obstacles;
	}
}
