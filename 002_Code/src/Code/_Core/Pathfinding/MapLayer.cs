namespace _Core {
    public enum MapLayer {
        FloorTile,
        WallTile,
        Obstacle,
        Shroud, 

        Max
    }
} // end of namespace _Core
