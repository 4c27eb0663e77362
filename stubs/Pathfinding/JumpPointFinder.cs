// Replacement for the jump point search library (Pathfinding), written from its callers.
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Nodes;
using Pathfinding.Heuristics;

namespace Pathfinding
{
    public class JumpPointParam
    {
        public StaticGrid SearchGrid;
        public GridPos StartPos, EndPos;
        public bool AllowEndNodeUnWalkable;
        public HeuristicMode Heuristic;

        public JumpPointParam(StaticGrid iGrid, GridPos iStartPos, GridPos iEndPos, bool iAllowEndNodeUnWalkable, HeuristicMode iMode)
        {
            SearchGrid = iGrid; StartPos = iStartPos; EndPos = iEndPos;
            AllowEndNodeUnWalkable = iAllowEndNodeUnWalkable; Heuristic = iMode;
        }
    }

    public static class JumpPointFinder
    {
        static readonly int[] dirX = { 1, -1, 0, 0, 1, 1, -1, -1 };
        static readonly int[] dirY = { 0, 0, 1, -1, 1, -1, 1, -1 };
        const float Diagonal = 1.41421356f;

        // A* over 8-neighbour moves that never cut the corner of an unwalkable cell.
        // Returns the world points of the path's turning points, start first; empty when there is no path.
        public static LinkedList<Vector3> FindPath(JumpPointParam param)
        {
            var path = new LinkedList<Vector3>();
            StaticGrid grid = param.SearchGrid;
            Node start = grid.GetNodeAt(param.StartPos), end = grid.GetNodeAt(param.EndPos);
            if (start == null || end == null) return path;
            if (!end.walkable && !param.AllowEndNodeUnWalkable) return path;
            grid.Reset();

            var open = new PriorityQueue<Node, float>();
            start.isOpened = true;
            start.heuristicCurNodeToEndLen = Heuristics.Heuristic.Distance(param.Heuristic, end.x - start.x, end.y - start.y);
            open.Enqueue(start, start.heuristicCurNodeToEndLen);
            while (open.Count > 0)
            {
                Node node = open.Dequeue();
                if (node.isClosed) continue;
                node.isClosed = true;
                if (node == end)
                {
                    // Only where the path turns, as jump point search returns its jump points, not every cell.
                    for (Node n = end, child = null; n != null; child = n, n = n.parent)
                        if (child == null || n.parent == null || n.x - n.parent.x != child.x - n.x || n.y - n.parent.y != child.y - n.y)
                            path.AddFirst(ToWorld(n));
                    return path;
                }
                for (int d = 0; d < 8; d++)
                {
                    int x = node.x + dirX[d], y = node.y + dirY[d];
                    Node next = grid.GetNodeAt(x, y);
                    if (next == null || next.isClosed || !(next.walkable || next == end)) continue;
                    if (d >= 4 && !(grid.IsWalkableAt(node.x + dirX[d], node.y) && grid.IsWalkableAt(node.x, node.y + dirY[d]))) continue;
                    float g = node.startToCurNodeLen + (d >= 4 ? Diagonal : 1f);
                    if (next.isOpened && g >= next.startToCurNodeLen) continue;
                    next.isOpened = true;
                    next.startToCurNodeLen = g;
                    next.heuristicCurNodeToEndLen = Heuristics.Heuristic.Distance(param.Heuristic, end.x - x, end.y - y);
                    next.parent = node;
                    open.Enqueue(next, g + next.heuristicCurNodeToEndLen);
                }
            }
            return path;
        }

        // The inverse of the game's world-to-grid mapping (EntityMonoMovableOffline.GetPathway).
        static Vector3 ToWorld(Node node)
        {
            return new Vector3(node.x * (float)World.positionRange / World.gridHeight + World.positionShift, 0,
                               node.y * (float)World.positionRange / World.gridWidth + World.positionShift);
        }
    }
}
