/*
 * Holds one level's fixed settings: the enemy count to destroy, the on-screen enemy cap, the spawn
 * delay, the background, and the intro text with its colour.
 */
using System.Collections.Generic;
using _Core;
using Microsoft.Xna.Framework;

namespace _Game
{
  public class Level 
  {
    /// <summary>
    /// Only this list stays mutable. The constructor seeds it with one key, and more can be added
    /// later.
    /// </summary>
    public List<string> enemyKeys = new List<string>();
    public readonly int numEnemiesToDestroy = 0;
    public readonly int maxEnemiesOnScreen = 0;
    public readonly int timeUntilNextEnemy;

	public readonly string background;
	public readonly string text;
	public readonly Color textColor;

    public Level( string _enemyKey, int _numEnemiesToDestroy, int _maxEnemiesOnScreen, int _timeUntilNextEnemy, string _background, string _text, Color _textColor)
    {
      enemyKeys.Add( _enemyKey );

      numEnemiesToDestroy = _numEnemiesToDestroy;
      maxEnemiesOnScreen = _maxEnemiesOnScreen;
      timeUntilNextEnemy = _timeUntilNextEnemy;

	  background = _background;
	  text = _text;
	  textColor = _textColor;

    }
  }
}
