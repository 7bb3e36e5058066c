/*
 * A plain data holder describing one ship type: display name and description, two texture names
 * (one for the ocean view), the type value, and its speed, cannon count, crew, hull strength and
 * cost. The constructor only copies its arguments into public fields and adds no checks or derived
 * values.
 */
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _Game
{
    class Ship
    {
        public string name;
        public string description;
        public string textureName;
        public string oceanTextureName;
        public PirateAdventureShipType type;
        public int speed;
        public int numCannons;
        public int crew;
        public int hullStrength;
        public int cost;

        /// <summary>
        /// Most arguments map to the field of the same name, but _cannons is stored in numCannons
        /// and _hullHealth in hullStrength.
        /// </summary>
        public Ship(
            string _name,
            string _description,
            string _textureName,
            string _oceanTextureName,
            PirateAdventureShipType _type,
            int _speed,
            int _cannons,
            int _crew,
            int _hullHealth,
            int _cost
            )
        {
            name = _name;
            description = _description;
            textureName = _textureName;
            oceanTextureName = _oceanTextureName;
            type = _type;
            speed = _speed;
            numCannons = _cannons;
            crew = _crew;
            hullStrength = _hullHealth;
            cost = _cost;
        }
    }
}
