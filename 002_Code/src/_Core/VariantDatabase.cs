/*
 * A database of VariantContainers keyed by string, identified by the key "VariantDB". Its
 * validation does nothing.
 */
namespace _Core {
    public class VariantDB : GenericContainer<string, VariantContainer>, IDatabase {
        public static string key = "VariantDB";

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
