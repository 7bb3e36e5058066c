/*
 * Finds a shortest route between two tiles of the map MapManager currently holds, using A* with a
 * cost of one per step and Map.StepDistance as the estimate to the goal. FindPath clears the
 * obstacle marks on the start and end tiles and resets the shared search state. It then calls
 * SearchStep until searchStatus becomes PathFound or NoPath. Afterwards it restores the marks,
 * follows the paths links back from the end tile, and passes the world positions to
 * Map.OptimisePath.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace _Core
{
    /// <summary>
    /// A* search over the tiles of the current map; returns world waypoints (tile centres), or null when there is no path.
    /// </summary>
    public class PathFinder
    {
        /// <summary>
        /// One open-list entry. DistanceTraveled is the step count from the start, and the entry's
        /// rank is that count plus DistanceToGoal.
        /// </summary>
        private struct SearchNode
        {
            public Point Position;
            public int DistanceToGoal;
            public int DistanceTraveled;

            public SearchNode(Point _position, int _distanceToGoal, int _distanceTraveled)
            {
                Position = _position;
                DistanceToGoal = _distanceToGoal;
                DistanceTraveled = _distanceTraveled;
            }
        }

        private MapManager mapManager;
        private SearchStatus searchStatus = SearchStatus.Stopped;
        private List<SearchNode> openList = new List<SearchNode>();
        /// <summary>
        /// Holds the best known step count for each reached tile, and so also records which tiles
        /// have been reached. These lists are fields reused by every call, so one PathFinder runs
        /// one search at a time.
        /// </summary>
        private Dictionary<Point, int> distanceTraveled = new Dictionary<Point, int>();
        /// <summary>
        /// Maps each reached tile to the tile it was reached from. The start tile never gets an
        /// entry, which is what ends the walk back in FindPath.
        /// </summary>
        private Dictionary<Point, Point> paths = new Dictionary<Point, Point>();

        public PathFinder(MapManager _mapManager)
        {
            mapManager = _mapManager;
        }

        public List<Vector2> FindPath(Point startTile, Point endTile, int obstacleMask)
        {
            Map map = mapManager.CurrentMap;
            if (map == null || !map.InMap(startTile) || !map.InMap(endTile))
                return null;

            // the start and end tiles may be marked by the mover and its target, as in Map.LineOfSightNumPathfindingObstacleTiles
            int startObstacle = map.MapElement(MapLayer.Obstacle, startTile);
            // Both values are saved and written back after the search, so the obstacle layer is as
            // it was once FindPath returns.
            int endObstacle = map.MapElement(MapLayer.Obstacle, endTile);
            map.SetMapElement(MapLayer.Obstacle, 0, startTile);
            map.SetMapElement(MapLayer.Obstacle, 0, endTile);

            openList.Clear();
            distanceTraveled.Clear();
            paths.Clear();
            openList.Add(new SearchNode(startTile, Map.StepDistance(startTile, endTile), 0));
            distanceTraveled[startTile] = 0;

            searchStatus = SearchStatus.Searching;
            while (SearchStatus.Searching == searchStatus)
                SearchStep(map, endTile, obstacleMask);

            map.SetMapElement(MapLayer.Obstacle, startObstacle, startTile);
            map.SetMapElement(MapLayer.Obstacle, endObstacle, endTile);

            if (SearchStatus.PathFound != searchStatus)
                return null;

            List<Vector2> path = new List<Vector2>();
            Point p = endTile;
            path.Add(map.MapToWorld(p, true));
            // Example: with links end→B, B→A and A→start, inserting at the front gives start, A,
            // B, end, each at its tile centre.
            while (p != startTile)
            {
                p = paths[p];
                path.Insert(0, map.MapToWorld(p, true));
            }

            map.OptimisePath(path, obstacleMask);
            return path;
        }

        private void SearchStep(Map map, Point endTile, int obstacleMask)
        {
            if (openList.Count == 0)
            {
                searchStatus = SearchStatus.NoPath;
                return;
            }

            // A linear scan for the lowest traveled-plus-estimate sum. The strict less-than keeps
            // the earliest entry when two tie.
            int best = 0;
            for (int i = 1; i < openList.Count; ++i)
            {
                if (openList[i].DistanceTraveled + openList[i].DistanceToGoal < openList[best].DistanceTraveled + openList[best].DistanceToGoal)
                    best = i;
            }
            SearchNode node = openList[best];
            openList.RemoveAt(best);

            // A tile can sit on the open list several times, so an entry costing more than the
            // best now known for its tile is stale and dropped.
            if (node.DistanceTraveled > distanceTraveled[node.Position])
                return; // a shorter way to this tile was found since

            if (node.Position == endTile)
            {
                searchStatus = SearchStatus.PathFound;
                return;
            }

            int traveled = node.DistanceTraveled + 1;
            foreach (Point p in map.OpenMapTiles(node.Position, obstacleMask))
            {
                int known;
                // A neighbour is queued only when it is first reached or reached in fewer steps;
                // reaching it again at equal cost changes nothing.
                if (!distanceTraveled.TryGetValue(p, out known) || traveled < known)
                {
                    distanceTraveled[p] = traveled;
                    paths[p] = node.Position;
                    openList.Add(new SearchNode(p, Map.StepDistance(p, endTile), traveled));
                }
            }
        }
    }
}
