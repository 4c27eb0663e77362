/*
 * An entity prototype to be placed at a location for a player, with a TimeLeft countdown that the
 * caller sets.
 */
using UnityEngine;

public class PendingReinforcement
{
	public int TimeLeft;
	public IEntity ReinforcementPrototype;
	public Vector3 Location;
	public Player Reinforcer;

	public PendingReinforcement(int timeLeft, IEntity prototype, Vector3 location, Player reinforcer)
	{
		TimeLeft = timeLeft;
		ReinforcementPrototype = prototype;
		Location = location;
		Reinforcer = reinforcer;
	}
}
