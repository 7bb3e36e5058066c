using System.Collections.Generic;
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace _Game
{
    partial class PirateAdventureGameScreen : GameScreen
    {
        #region Variables

        private PirateAdventureMap map;
        public List<PirateAdventureAction> actions;

        public PirateAdventureLocation gameLocation;
        public PirateAdventureLocation oceanMapLocation;

        public BattleEnemy battleEnemy;

        #endregion
    }
}
