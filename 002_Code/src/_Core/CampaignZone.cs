/*
 * Describes one campaign map zone. Its fields are filled from XML by the content pipeline, with
 * neighbours named as strings in neighbourNames. Only the zone's state is saved and restored
 * through IStorageUser, as one integer line.
 */
namespace _Core
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class CampaignZone : IStorageUser
    {
        public enum ZoneState : int
        {
            Unrevealed = 0,
            Revealed = 1,
            Completed = 2,
            /// <summary>
            /// Hidden and Unaccessible share value 0 with Unrevealed, and Accessible shares 1 with
            /// Revealed, so a switch cannot list both names of one value as separate cases.
            /// </summary>
            Hidden = Unrevealed,
            Accessible = Revealed,
            Unaccessible = Unrevealed,
        }

        // Content manager needs to see these variables for writing xml
        [ContentSerializerAttribute]
        public string menuName;

        [ContentSerializerAttribute]
        public string mapFileName;

        [ContentSerializerAttribute]
        public string textureName;

        [ContentSerializerAttribute]
        public Vector2 texturePosition;

        [ContentSerializerAttribute]
        public List<string> neighbourNames = new List<string>();

        // Ignore as they will be handled elsewhere as they're not stored in XML and read in as names
        [ContentSerializerIgnoreAttribute]
        public List<CampaignZone> neighbours = new List<CampaignZone>();

        [ContentSerializerAttribute]
        public ZoneState state;

        [ContentSerializerAttribute]
        public VariantContainer variants = new VariantContainer();

        #region Constructor

        public CampaignZone()
        {
        }

        #endregion

        #region IStorageUser

        public void Read(StreamReader reader)
        {
            // Int32.Parse throws if the line is not an integer or the stream is at its end. Any
            // integer is cast to ZoneState as it stands.
            state = (ZoneState)Int32.Parse(reader.ReadLine());
        }

        public void Write(StreamWriter writer)
        {
            // Writes the numeric value, so a zone set to Accessible is written as 1 and reads back
            // as Revealed.
            writer.WriteLine((int)state);
        }
        #endregion
    }
}
