/*
 * Lets callers pass a BloodyImpactType, converted to its int value, where Map.CreateBloodyImpact
 * takes an int.
 */
using Microsoft.Xna.Framework;

namespace _Core
{
    public static class MapExtensions
    {
        public static void CreateBloodyImpact(this Map map, Vector2 position, float rotation, BloodyImpactType bloodyImpactType)
        {
            map.CreateBloodyImpact(position, rotation, (int)bloodyImpactType);
        }
    }
}
