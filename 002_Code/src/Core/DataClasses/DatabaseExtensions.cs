namespace _Core
{
    public static class DatabaseExtensions
    {
        /// <summary>
        /// Sprite sheet look-up on the SpriteSheetDB entry of the Database.
        /// </summary>
        public static SpriteSheet Get(this IDatabase database, string key)
        {
            return ((SpriteSheetDB)database).Get(key);
        }
    }
}
