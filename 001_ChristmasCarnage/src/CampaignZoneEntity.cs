/*
 * Pairs a campaign zone with the entity that stands for it, so both travel together as one
 * value-type record.
 */
using _Core;
using Microsoft.Xna.Framework;

namespace _Game
{
    struct CampaignZoneEntity
    {
        public Entity entity;
        public _Core.CampaignZone zone;

        public CampaignZoneEntity(_Core.CampaignZone _zone, Entity _entity)
        {
            zone = _zone;
            entity = _entity;
        }
    }
}
