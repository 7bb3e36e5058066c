/*
 * A plain data holder for one battle: its intro text, combatant type, strength and the handlers
 * for winning and losing. Both constructors only copy arguments into public fields; the battle
 * itself is resolved by whatever code reads them.
 */
using System;

namespace _Game
{
    public class Battle
    {
        public string introText;
        public CombatantType type;
        public int defaultStrength;
        public int strength;
        public EventHandler eventHandlerWin;
        public EventHandler eventHandlerLoss;
        public bool canWithdraw;

        /// <summary>
        /// Defaults canWithdraw to true by delegating to the six-argument constructor.
        /// </summary>
        public Battle(string _introText, CombatantType _type, int _strength, EventHandler _eventHandlerWin, EventHandler _eventHandlerLoss)
            : this(_introText, _type, _strength, _eventHandlerWin, _eventHandlerLoss, true)
        {

        }

        public Battle(string _introText, CombatantType _type, int _strength, EventHandler _eventHandlerWin, EventHandler _eventHandlerLoss, bool _canWithdraw)
        {
            introText = _introText;
            type = _type;
            // Both strength fields start from the same argument, so defaultStrength still holds
            // the starting value after strength is changed.
            defaultStrength = _strength;
            strength = _strength;
            eventHandlerWin = _eventHandlerWin;
            eventHandlerLoss = _eventHandlerLoss;
            canWithdraw = _canWithdraw;
        }
    }
}
