using System.Collections.Generic;

namespace _Core
{
    /// <summary>
    /// Maps a sound name to the asset paths of its variations (e.g. "voice_death" -> "voice/voice_death_1", ...).
    /// AudioManager plays one of them at random in place of the name.
    /// </summary>
    public class AudioRandomContainerDB : GenericContainer<string, List<string>>, IDatabase
    {
        public static string key = "AudioRandomContainerDB";

        public string Key()
        {
            return key;
        }

        public void Validate()
        {
        }

        /// <summary>
        /// Preloads every variation.
        /// </summary>
        public void LoadContent()
        {
            foreach (KeyValuePair<string, List<string>> kvp in dictionary)
            {
                foreach (string path in kvp.Value)
                    GameBase.ptr.AudioManager.Load(path);
            }
        }
    }
}
