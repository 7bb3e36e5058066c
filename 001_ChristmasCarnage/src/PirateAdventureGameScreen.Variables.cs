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




        #endregion
    }
}
