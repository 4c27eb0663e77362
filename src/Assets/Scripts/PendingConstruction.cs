/*
 * A building waiting to be placed at a location for an owner; TimeLeft starts at
 * Building.ConstructionTime.
 */
using UnityEngine;

public class PendingConstruction
{
	public Vector3 Location;
	public Building ToConstruct;
	public Player Owner;
	public int TimeLeft = Building.ConstructionTime;

	public PendingConstruction(Vector3 location, Building building, Player owner)
	{
		Location = location;
		ToConstruct = building;
		Owner = owner;
	}
}
