namespace _Core {

    internal enum ObstacleType {
        None = 0,
        PathfindingFixed = 1,            // can be used to mark locations as non-passable (for boxes etc)
        PathfindingMoving = 2,           // picked up only for PathfindingGraph.FindClosestHelpingLocation    
        Sight = 4,					     // if this location blocks sight
        Interactive = 8,                 // door,oxygen etc to interact with
    }
} // end of namespace _Core
