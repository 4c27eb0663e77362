// Replacement for the jump point search library (Pathfinding), written from its callers.
using System.Collections.Generic;
using Pathfinding;
using Pathfinding.Nodes;

namespace Pathfinding
{
    public class GridPos
    {
        public int x, y;
        public GridPos(int iX, int iY) { x = iX; y = iY; }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }
}

// World.cs names StaticGrid with no using of Pathfinding: the grid is in the global namespace.
public class StaticGrid
{
    public int width, height;
    private Node[,] nodes;

    public StaticGrid(int iWidth, int iHeight)
    {
        width = iWidth; height = iHeight;
        nodes = new Node[width, height];
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                nodes[x, y] = new Node(x, y, true);
    }

    public bool IsInside(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }

    public Node GetNodeAt(int x, int y) { return IsInside(x, y) ? nodes[x, y] : null; }
    public Node GetNodeAt(GridPos pos) { return GetNodeAt(pos.x, pos.y); }

    public bool IsWalkableAt(int x, int y) { return IsInside(x, y) && nodes[x, y].walkable; }
    public bool IsWalkableAt(GridPos pos) { return IsWalkableAt(pos.x, pos.y); }

    public bool SetWalkableAt(int x, int y, bool walkable)
    {
        if (!IsInside(x, y)) return false;
        nodes[x, y].walkable = walkable;
        return true;
    }
    public bool SetWalkableAt(GridPos pos, bool walkable) { return SetWalkableAt(pos.x, pos.y, walkable); }

    // The ring of nodes at Chebyshev distance 'layer' from the node, inside the grid (layer 0: the node itself).
    public List<Node> GetNearbyNodes(Node node, int layer)
    {
        var result = new List<Node>();
        if (node == null) return result;
        for (int x = node.x - layer; x <= node.x + layer; x++)
            for (int y = node.y - layer; y <= node.y + layer; y++)
            {
                if (System.Math.Max(System.Math.Abs(x - node.x), System.Math.Abs(y - node.y)) != layer) continue;
                if (IsInside(x, y)) result.Add(nodes[x, y]);
            }
        return result;
    }

    // Clears the search state left on the nodes by a path search.
    public void Reset()
    {
        foreach (Node node in nodes) node.Reset();
    }
}

namespace Pathfinding.Nodes
{
    public class Node
    {
        public int x, y;
        public bool walkable;
        public float startToCurNodeLen, heuristicCurNodeToEndLen;
        public bool isOpened, isClosed;
        public Node parent;

        public Node(int iX, int iY, bool iWalkable) { x = iX; y = iY; walkable = iWalkable; }

        public void Reset()
        {
            startToCurNodeLen = heuristicCurNodeToEndLen = 0;
            isOpened = isClosed = false;
            parent = null;
        }
    }
}

namespace Pathfinding.Heuristics
{
    public enum HeuristicMode { MANHATTAN, EUCLIDEAN, CHEBYSHEV }

    public static class Heuristic
    {
        public static float Distance(HeuristicMode mode, int dx, int dy)
        {
            dx = System.Math.Abs(dx); dy = System.Math.Abs(dy);
            switch (mode)
            {
                case HeuristicMode.EUCLIDEAN: return (float)System.Math.Sqrt(dx * dx + dy * dy);
                case HeuristicMode.CHEBYSHEV: return System.Math.Max(dx, dy);
                default: return dx + dy;
            }
        }
    }
}
