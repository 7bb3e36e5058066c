/*
 * Holds a campaign's name, a VariantContainer of settings and a set of zones keyed by string;
 * content-serialized fields carry the definition, while initialised, returningFromMap and state
 * are excluded from it. Initialise resolves each zone's neighbour names into zone references, then
 * reveals hidden neighbours of completed zones. Read and Write stream the variants and then every
 * zone in the container's enumeration order, so the two orders must stay matched, and Read ends by
 * calling Initialise.
 */
namespace _Core
{
    public class Campaign : IStorageUser
    {
        [Microsoft.Xna.Framework.Content.ContentSerializer]
        public string name;

        [Microsoft.Xna.Framework.Content.ContentSerializerIgnore]
        private bool initialised = false;
        public bool Initialised
        {
            get { return initialised; }
            private set { initialised = value; }
        }

        [Microsoft.Xna.Framework.Content.ContentSerializerIgnore]
        public bool returningFromMap = false;

        [Microsoft.Xna.Framework.Content.ContentSerializer]
        public VariantContainer variants = new VariantContainer();
        [Microsoft.Xna.Framework.Content.ContentSerializer]
        public GenericContainer<string, CampaignZone> zones = new GenericContainer<string, CampaignZone>();

        [Microsoft.Xna.Framework.Content.ContentSerializerIgnore]
        public CampaignState state;

        public Campaign()
        {
        }

        public void Initialise()
        {
            FixUpNeighbours();
            RevealNeighbours();
            Initialised = true;
        }

        /// <summary>
        /// Names that zones.Get cannot resolve (null) are skipped. Clearing neighbourNames
        /// afterwards means a later pass adds no duplicates from the same names.
        /// </summary>
        private void FixUpNeighbours()
        {
            var zone_enumerator = zones.GetEnumerator();
            while (zone_enumerator.MoveNext())
            {
                var zone = zone_enumerator.Current.Value;
                foreach (var neighbour_name in zone.neighbourNames)
                {
                    var neighbour_zone = zones.Get(neighbour_name);
                    if (neighbour_zone != null)
                    {
                        zone.neighbours.Add(neighbour_zone);
                    }
                }
                zone.neighbourNames.Clear();
            }
        }

        /// <summary>
        /// Only Hidden neighbours change, and only by one step: a zone revealed here is not
        /// Completed, so its own neighbours stay hidden until it is completed and this runs again.
        /// </summary>
        public void RevealNeighbours()
        {
            var zone_enumerator = zones.GetEnumerator();
            while (zone_enumerator.MoveNext())
            {
                var zone = zone_enumerator.Current.Value;
                if (CampaignZone.ZoneState.Completed == zone.state)
                {
                    foreach (var neighbour in zone.neighbours)
                    {
                        if (CampaignZone.ZoneState.Hidden == neighbour.state)
                        {
                            neighbour.state = CampaignZone.ZoneState.Revealed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialise runs last so neighbour links and reveals reflect the zone states just loaded.
        /// </summary>
        public void Read(System.IO.StreamReader reader)
        {
            variants.Read(reader);

            var zone_enumerator = zones.GetEnumerator();
            while (zone_enumerator.MoveNext())
            {
                zone_enumerator.Current.Value.Read(reader);
            }

            Initialise();
        }

        public void Write(System.IO.StreamWriter writer)
        {
            variants.Write(writer);

            var zone_enumerator = zones.GetEnumerator();
            while (zone_enumerator.MoveNext())
            {
                zone_enumerator.Current.Value.Write(writer);
            }
        }

        /// <summary>
        /// Concatenation uses the upgrade's ToString text, so weapon key "rifle" gives "upgrade_" +
        /// upgrade + "_rifle".
        /// </summary>
        public static string UpgradeVariantKey(WeaponUpgrade upgrade, string weapon_key)
        {
            return "upgrade_" + upgrade + "_" + weapon_key;
        }

        /// <summary>
        /// The product is truncated toward zero with a floor of 1: val 10 at multiplier 0.25 gives
        /// 2, while val 3 gives 0.75, which truncates to 0 and is raised to 1.
        /// </summary>
        public int UpgradeValueToAdd(int val)
        {
            var add = (int)(val * variants.GetFloat("upgrade_multiplier"));
            if (add < 1)
            {
                add = 1;
            }
            return add;
        }

        public static string FileName()
        {
            return "campaign.txt";
        }
    }
}
