/*
 * String-keyed store of sprite sheets, registered under the fixed key "SpriteSheetDB", with no
 * validation rules.
 */
namespace _Core {
    public class SpriteSheetDB : GenericContainer<string, SpriteSheet>, IDatabase {
        public static string key = "SpriteSheetDB";

        public string Key()
        {
            return key;
        }

        #region Validation 

        public void Validate() {
        }

        #endregion
    }
}
