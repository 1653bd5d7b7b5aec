// Stand-in for the A* pathfinding package: Seeker, Path and Pathfinding.Util.Guid.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public List<GraphNode> path = new List<GraphNode>();
        public bool error;
        public Path next;
    }

    public class Seeker : MonoBehaviour
    {
        // Searches the active AstarPath's grid graph (scanning it first if it never was) and calls
        // back at once. vectorPath holds the cell centres from the start cell to the end cell, its
        // ends replaced by the start and end points clamped to their cells (as the package's
        // default start/end modifier does); error
        // with empty lists when there is no graph or the end can't be reached.
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var p = new Path();
            AstarPath astar = AstarPath.active;
            GridGraph grid = astar ? astar.astarData.gridGraph : null;
            if (grid != null)
            {
                if (!grid.Scanned) astar.Scan();
                GraphNode s = grid.Nearest(start), e = grid.Nearest(end);
                List<GraphNode> found = s != null && e != null ? grid.Search(s, e) : null;
                if (found != null)
                {
                    p.path = found;
                    foreach (GraphNode n in found) p.vectorPath.Add(n.position);
                    p.vectorPath[0] = grid.ClosestOnNode(s, start);
                    p.vectorPath[p.vectorPath.Count - 1] = grid.ClosestOnNode(e, end);
                }
            }
            p.error = p.path.Count == 0;
            if (callback != null) callback(p);
            return p;
        }
    }
}

namespace Pathfinding.Util
{
    public struct Guid
    {
        readonly System.Guid value;

        Guid(System.Guid value) { this.value = value; }

        public static Guid NewGuid() { return new Guid(System.Guid.NewGuid()); }

        public override string ToString() { return value.ToString("N"); }
    }
}
