namespace _Core {

    public enum CollisionTypeEnum {
        RadiusFromPosition,
        TextureOutline,

        Max
    }
} // end of namespace _Core
