/*
 * A plain data holder for a combatant: its name, its melee and ranged attack and defence values,
 * and whether defeating it gives a gold reward. The constructor only copies its arguments into
 * public fields.
 */
using _Core;

namespace _Game
{
    class Combatant
    {
        public string name;
        public float attackMelee;
        public float attackRanged;
        public float defenceMelee;
        public float defenceRanged;
        public bool goldReward;

        public Combatant(
            string _name,
            float _attackMelee,
            float _attackRanged,
            float _defenceMelee,
            float _defenceRanged,
            bool _goldReward
            )
        {
            name = _name;
            attackMelee = _attackMelee;
            attackRanged = _attackRanged;
            defenceMelee = _defenceMelee;
            defenceRanged = _defenceRanged;
            goldReward = _goldReward;
        }
    }
}
