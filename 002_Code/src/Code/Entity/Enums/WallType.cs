/*
 * Classifies wall pieces by compass directions; Empty is -1 and the rest count from NorthSouth = 0
 * up to Surrounded = 16.
 */
namespace _Core {

    public enum WallType {
        Empty = -1,

        NorthSouth = 0,
        EastWest,

        North,
        South,
        East,
        West,

        NorthEast,
        SouthEast,
        SouthWest,
        NorthWest,

        NorthEastWest,
        NorthSouthEast,
        SouthEastWest,
        NorthSouthWest,

        NorthSouthEastWest,

        Isolated,
        Surrounded
    }
} // end of namespace _Core
