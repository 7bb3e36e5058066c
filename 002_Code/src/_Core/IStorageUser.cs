using System.IO;

namespace _Core {
    /// <summary>
    /// Implementers read and write their own state through text streams that the caller passes in.
    /// </summary>
    public interface IStorageUser {
        void Read(StreamReader reader);
        void Write(StreamWriter writer);
    }
} // end of namespace _Core
