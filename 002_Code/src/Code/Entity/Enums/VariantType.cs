/*
 * Tags which kind of value a variant stores, string through float.
 */
namespace _Core {

    internal enum VariantType {
        STRING,
        SPRITE_EFFECTS,
        BOOL,
        COLOR,
        VECTOR2,
        POINT,
        Rectangle,
        INT,
        FLOAT
    }
} // end of namespace _Core
