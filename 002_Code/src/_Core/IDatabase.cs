namespace _Core {
    /// <summary>
    /// Each database exposes a string key and a Validate step that returns nothing.
    /// </summary>
    public interface IDatabase {
        string Key();
		void Validate();
    }
} // end of namespace _Core
