using System;
using System.Collections.Generic;

namespace _Core
{
    /// <summary>
    /// AnimDB is a container of lists of AnimRecords.
    /// </summary>
    public class AnimDB : GenericContainer<String, AnimRecordList>, IDatabase
    {
        /// <summary>
        /// This is file name on disk of an xml file that will be loaded by XmlManager
        /// </summary>
        public static String key = "AnimDB";

        public String Key()
        {
            return key;
        }

        #region SanityCheckDatabase
        /// <summary>
        /// A class can optionally scan it's files to test for possible inconsistancies. This method would need
        /// to be called in the constructor or in it's Load() method. This method can be used to find any database
        /// key mapping issues. For example, if a monster have a variant key (used by monster factory to find the 
        /// attributes for that monster) and that variant key doesn't exist, this method can detect that and log
        /// the info to the console. This is not something that would be called in a shipping version - it's strictly
        /// a developer aid to ensure the gamer experience is as smooth as possible.
        /// </summary>
        public void Validate()
        {
            // make sure we can retrieve data here
            {
                SpriteSheetDB spriteSheetDB = (GameBase.ptr.Database.Get(SpriteSheetDB.key)) as SpriteSheetDB;
                spriteSheetDB.Get("default");

                var enumerator = dictionary.GetEnumerator();
                while(enumerator.MoveNext())
                {
                    KeyValuePair<String, AnimRecordList> data = enumerator.Current;
                    foreach (var currentAnimRecord in data.Value)
                    {
                        foreach ( AnimFrame currentFrame in currentAnimRecord.AnimFrames )
                        {
                        }
                    }
                }
            }
        }
        #endregion
    }
}
