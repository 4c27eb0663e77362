/*
 * Moves an offline unit by steering toward one waypoint at a time and feeding it the rest from a
 * queue. Path requests turn world positions into pathfinding grid cells and move unwalkable cells
 * to a nearby walkable one before running a jump point search. SetPathsForUnits shares one search
 * among a group whenever a unit can see a path's first point. Initialize must run first, because
 * it looks up the steering components, creates the queue and starts a coroutine. Every 0.8 seconds
 * that coroutine advances waypoints and toggles separation near the route's end, while FixedUpdate
 * keeps the unit inside the world bounds.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using Pathfinding.Nodes;
using Pathfinding.Heuristics;

public class EntityMonoMovableOffline : EntityMono, IEntityMonoMoveableOffline
{
    public const int ArrivalDistance = 5;//distance at which vehicle considering it's reached it's target
    public const int TurnOffSeparationDistance = 15;//distance to dynamically turn off separation
    private SteerForSeparation BehaviourSeparation;
    public bool NeedsPositionUpdate { get; set; }
    public SteerForTarget BehaviourGoToTarget { get; set; }
    public AutonomousVehicle Vehicle { get; set; }
    public LinkedList<Vector3> MoveQuene { get; set; }
    public Vector3 LastUpdatedPosition { get; set; }
    public IEntity Target { get { return ((this.Entity as IMilitaryEntity)).Target; } }
    /*VEHICLE CONTROL*/
    public void MoveToPoint(Vector3 destination)
    {
        // Replaces only the current steering target; queued waypoints in MoveQuene stay and are
        // visited after this point is reached.
        this.BehaviourGoToTarget.Target = destination;
        this.StartVehicle();
    }
    public void MoveAlongPath(LinkedList<Vector3> positions)
    {
        // The given list becomes the queue itself; its first point is taken as the current target
        // and removed, so the list must hold at least one point.
        this.MoveQuene = positions;
        this.BehaviourGoToTarget.Target = MoveQuene.First();
        this.MoveQuene.RemoveFirst();
        this.StartVehicle();
    }
    public static void SetPathsForUnits(IEnumerable<IEntityMonoMoveableOffline> toMove, Vector3 destination)
    {
        // Flattens the destination so every path search and direct move aims at height zero.
        destination.y = 0;
        List<LinkedList<Vector3>> alreadyCalculatedPaths = new List<LinkedList<Vector3>>();
        foreach (IEntityMonoMoveableOffline entityMono in toMove)
        {
            // Air units skip pathfinding and head straight for the destination.
            if (entityMono.Entity.TargetType == TargetTypes.Air)
            {
                entityMono.MoveToPoint(destination); continue;
            }
            LinkedList<Vector3> path = null;
            foreach (LinkedList<Vector3> alreadyCalculatedPath in alreadyCalculatedPaths)
            {
                // A cached path is reused when nothing on the Default layer blocks the line from
                // this unit to that path's first point.
                if (alreadyCalculatedPath.Count > 0 && !Physics.Linecast(entityMono.Vehicle.Position, alreadyCalculatedPath.First.Value, 1 << LayerMask.NameToLayer("Default")))
                {
                    LinkedList<Vector3> trimmedPath = new LinkedList<Vector3>();
                    // Copies the cached path so trimming it leaves the shared copy intact for
                    // later units.
                    foreach (Vector3 point in alreadyCalculatedPath) { trimmedPath.AddLast(new Vector3(point.x, point.y, point.z)); }
                    // Drops leading points while the next one is also in clear sight, always
                    // keeping one; e.g. with points p1, p2, p3 where p2 is visible but p3 is not,
                    // p1 is removed and the unit starts at p2.
                    while (trimmedPath.Count > 1 && !Physics.Linecast(entityMono.Vehicle.Position, trimmedPath.First.Next.Value, 1 << LayerMask.NameToLayer("Default"))) { trimmedPath.RemoveFirst(); }
                    path = trimmedPath; break;
                }
            }
            if (path != null) { entityMono.MoveAlongPath(path); continue; }
            LinkedList<Vector3> newPath = EntityMonoMovableOffline.GetPathway(entityMono.Vehicle.Position, destination);
            // A unit with no reachable path is left where it is, and the failed search is not
            // cached.
            if (newPath == null || newPath.Count <= 0) { continue; }
            alreadyCalculatedPaths.Add(newPath);
            entityMono.MoveAlongPath(newPath);
        }
    }
    /// <summary>
    /// Walks layers 0 through 9 of the nodes GetNearbyNodes returns around the cell and gives the
    /// first walkable one, or null if none is found.
    /// </summary>
    public static GridPos GetNearbyValidGridPos(GridPos pos)
    {
        Node centerNode = World.CurrentPathfindingGrid.GetNodeAt(pos);
        for (int layer = 0; layer < 10; layer++)
            foreach (Node nearbyNode in World.CurrentPathfindingGrid.GetNearbyNodes(centerNode, layer))
                if (nearbyNode.walkable)
                    return new GridPos(nearbyNode.x, nearbyNode.y);

        Debug.Log("cant fid nearby valid grid pos");
        return null;
    }
    public static LinkedList<Vector3> GetPathway(Vector3 start, Vector3 end)
    {
        start.x -= World.positionShift;
        start.z -= World.positionShift;
        // World x maps to the first grid coordinate through gridHeight and z to the second through
        // gridWidth; e.g. with positionShift 0, positionRange 1000 and gridHeight 100, x = 250
        // gives cell 25, and the int cast truncates.
        GridPos startPos = new GridPos((int)(World.gridHeight * (start.x / World.positionRange)), (int)(World.gridWidth * (start.z / World.positionRange)));
        end.x -= World.positionShift;
        end.z -= World.positionShift;
        GridPos endPos = new GridPos((int)(World.gridHeight * (end.x / World.positionRange)), (int)(World.gridWidth * (end.z / World.positionRange)));
        // Unwalkable endpoints are swapped for a nearby walkable cell; when none exists they
        // become null and the checks below return null.
        if (!World.CurrentPathfindingGrid.IsWalkableAt(startPos))
            startPos = GetNearbyValidGridPos(startPos);
        if (!World.CurrentPathfindingGrid.IsWalkableAt(endPos))
            endPos = GetNearbyValidGridPos(endPos);

        if (startPos == null || !World.CurrentPathfindingGrid.IsWalkableAt(startPos)) { print("NO VALID START"); return null; }
        if (endPos == null || !World.CurrentPathfindingGrid.IsWalkableAt(endPos)) { print("SHIT BOSS"); return null; }

        LinkedList<Vector3> path = JumpPointFinder.FindPath(new JumpPointParam(World.CurrentPathfindingGrid, startPos, endPos, true, HeuristicMode.MANHATTAN));
        // The shared grid is reset after each search so node state from this search does not carry
        // into the next call.
        World.CurrentPathfindingGrid.Reset();
        // Drops the path's first point unless it is the only one, so a one-point path still yields
        // a target.
        if (path.Count > 1)
            path.RemoveFirst();
        return path;
    }
    protected void StartVehicle()
    {
        this.BehaviourGoToTarget.enabled = true;
        this.BehaviourSeparation.enabled = true;
    }
    protected void StopVehicle()
    {
        this.BehaviourGoToTarget.enabled = false;
        this.BehaviourSeparation.enabled = true;
    }
    /// <summary>
    /// Runs for the object's lifetime, checking waypoints only while target steering is on, and
    /// only every 0.8 seconds rather than every frame.
    /// </summary>
    private IEnumerator CheckForNextPoints()
    {
        while (true)
        {
            if (this.BehaviourGoToTarget.enabled)
                this.CheckForNextPoint();
            yield return new WaitForSeconds(.8f);
        }
    }
    protected virtual void CheckForNextPoint()
    {
        // Within ArrivalDistance of the target, the next queued point becomes the target, or the
        // vehicle stops when the queue is empty.
        if (Vector3.Distance(World.NormalizeY(this.transform.position), BehaviourGoToTarget.Target) < EntityMonoMovableOffline.ArrivalDistance)
        {
            if (this.MoveQuene.Count > 0)
            {
                this.BehaviourGoToTarget.Target = this.MoveQuene.First();
                this.MoveQuene.RemoveFirst();
            }
            else
                this.StopVehicle();
        }
        else if (this.MoveQuene.Count == 0 && Vector3.Distance(World.NormalizeY(this.transform.position), BehaviourGoToTarget.Target) < EntityMonoMovableOffline.TurnOffSeparationDistance)
        {
            // On the final leg within 15 units separation is switched off; e.g. at 12 units with
            // an empty queue it goes off, and the next branch turns it on again once the unit is
            // farther than 15.
            this.BehaviourSeparation.enabled = false;
        }
        else if (!this.BehaviourSeparation.enabled && Vector3.Distance(World.NormalizeY(this.transform.position), BehaviourGoToTarget.Target) > EntityMonoMovableOffline.TurnOffSeparationDistance)
        {
            this.BehaviourSeparation.enabled = true;
        }
    }
    public virtual void Initialize()
    {
        this.BehaviourGoToTarget = this.GetComponent<SteerForTarget>();
        this.BehaviourSeparation = this.GetComponent<SteerForSeparation>();
        this.Vehicle = this.GetComponent<AutonomousVehicle>();
        this.MoveQuene = new LinkedList<Vector3>();
        this.LastUpdatedPosition = this.transform.position;
        // Waypoints only advance once this polling coroutine is running.
        this.StartCoroutine(CheckForNextPoints());
    }
    void FixedUpdate()
    {
        Vector3 pos = this.transform.position;
        // Each axis outside positionShift to positionShift + positionRange is pulled 10 units
        // inside; e.g. with shift 0 and range 1000, x = 1003 becomes 990 and x = -2 becomes 10.
        if (this.transform.position.x > (World.positionRange + World.positionShift))
            pos.x = World.positionRange + World.positionShift - 10.0f;
        if (this.transform.position.z > (World.positionRange + World.positionShift))
            pos.z = World.positionRange + World.positionShift - 10.0f;
        if (this.transform.position.x < World.positionShift)
            pos.x = World.positionShift + 10.0f;
        if (this.transform.position.z < World.positionShift)
            pos.z = World.positionShift + 10.0f;
        this.transform.position = pos;
    }
}
