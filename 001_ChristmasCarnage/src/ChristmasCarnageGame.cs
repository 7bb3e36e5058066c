/*
 * Runs one play session of a wave-based shooter as a screen. The constructor resets the shared
 * entity manager container into nine slots, builds the player cards and the hi-score HUD, loads
 * the level list for the chosen mode and enters the first level. Each frame, Update advances all
 * entities; while any player lives it also resolves collisions, spawns enemies and pickups, and
 * retires scrolling level text. It then checks for level completion or game over, refreshes the
 * HUD, rotates music and applies saved data once it has loaded. Container slot 5 holds enemies, 3
 * enemy bullets, 4 player bullets, 2 pickups, 6 players, 0 backgrounds and scrolling text, and 8
 * the HUD.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using _Core;

namespace _Game
{
  /// <summary>
  /// Owns the players, level table and HUD for one session, and removes itself from the screen
  /// stack when the session ends or trial status changes.
  /// </summary>
  public class ChristmasCarnageGame : GameScreen
  {
    /// <summary>
    /// Margin, in pixels, kept between the bottom safe-area edge and the scrolling level message.
    /// </summary>
    private const int boundsRadius = 30;

    /// <summary>
    /// Scrolling texts move left towards x = -1500, and UpdateLevelText deletes the level banner
    /// once it reaches that x.
    /// </summary>
    private const int entityLevelChangedTextXOffset = 1500;

    /// <summary>
    /// Card alpha used at start-up for joined players and for the hi-score card; UpdateUI uses the
    /// same 0.5 as a literal for living players.
    /// </summary>
    private const float playerCardActiveAlpha = 0.5f;

    /// <summary>
    /// Indexed by PlayerIndex, with one entry per slot in setup.players; the HUD and input code
    /// read entries 0 to 3, so four entries are expected.
    /// </summary>
    public List<ChristmasCarnagePlayer> players = new List<ChristmasCarnagePlayer>();

    /// <summary>
    /// Big "Level N" banner. While it is non-null, UpdateEnemies spawns nothing, so each story
    /// level opens with a pause until the banner scrolls off.
    /// </summary>
    private Entity entityLevelChangedText;

    /// <summary>
    /// Smaller flavour line under the banner, also reused for the closing message at game over.
    /// </summary>
    private Entity entityLevelMessageText;

    /// <summary>
    /// Set only by OnGameOver; once it is non-null, UpdateGameState stops calling OnGameOver again.
    /// </summary>
    private Entity entityGameOverText;

    private Entity entityHighScoreText;

    private SpriteSheet spriteSheet;

    /// <summary>
    /// Sequential and random modes hold the full story list, while arena mode holds a single level.
    /// </summary>
    private List<Level> levels = new List<Level>();

    /// <summary>
    /// Starts at -1 so that the constructor's OnChangeLevel(1) lands on index 0.
    /// </summary>
    private int levelIndex = -1;

    private int totalLevelCount = -1;

    /// <summary>
    /// Kills made in the current level, compared against numEnemiesToDestroy to decide when the
    /// level ends.
    /// </summary>
    private int numEnemiesDestroyed;

    /// <summary>
    /// The level quota after OnChangeLevel has scaled it for difficulty, player count and trial
    /// mode.
    /// </summary>
    private int numEnemiesToDestroy;

    /// <summary>
    /// Best score seen so far. UpdateUI raises it live from any living player's score, OnHitPlayer
    /// raises it for a player who just died, and OnGameOver saves it outside trial mode.
    /// </summary>
    private int highScore;

    /// <summary>
    /// The high score as loaded from storage; OnGameOver plays the hi-score voice only if highScore
    /// has risen above it.
    /// </summary>
    private int startHighScore;

    /// <summary>
    /// Polled at the end of Update, so setting it from outside ends the session on that frame.
    /// </summary>
    public bool exitGame;

    /// <summary>
    /// Card sprites in player order, so index i is player i's card; UpdateUI sets their alpha and
    /// progress bars.
    /// </summary>
    private EntityManager entityManagerPlayerCards = new EntityManager();

    /// <summary>
    /// Score text entities, index-matched to the cards.
    /// </summary>
    private EntityManager entityManagerPlayerScores = new EntityManager();

    /// <summary>
    /// Filled by the storage read started in the constructor. UpdateStorage applies it once its
    /// done flag is set and then drops the reference.
    /// </summary>
    private ChristmasCarnageStorage storage = new ChristmasCarnageStorage();

    private bool debugPlayersInvincible;

    /// <summary>
    /// Counts down only while above zero. Once it reaches zero, an enemy is spawned and the timer
    /// is reset as soon as there is room on screen.
    /// </summary>
    private int timeUntilNextEnemyInMS;

    /// <summary>
    /// Starts at zero, so the first pickup can appear as soon as a frame with elapsed time has
    /// passed with power-ups enabled.
    /// </summary>
    private int timeUntilNextPowerUpInMS;

    /// <summary>
    /// Set to 1 when the last sequential level is cleared, and written to storage by OnGameOver.
    /// </summary>
    private int unlockedArena;

    /// <summary>
    /// Recomputed every frame by UpdateCollisions as the count of living players. It starts at 1 so
    /// that GameInProgress holds before the first collision pass. It also scales the spawn
    /// interval, the on-screen cap and the level quota.
    /// </summary>
    public int numActivePlayers = 1;

    // time to display the game over text before quitting
    private int gameOverTime = 7000;

    // the mode to run the game in
    private GAME_MODE gameMode;

    // avoid showing the same random level again
    private int lastRandomLevel = -1;

    // enable power ups
    private bool enablePowerUps = false;

    // background name of current background
    private string background = string.Empty;

    // level color to keep message color in step with level background
    private Color levelColor = Color.Red;

    // trial mode
    private readonly bool trial;

    // index of the current music track
    private int musicIndex = -1;

    // difficulty level
    private readonly DIFFICULTY difficulty;

    // timer to randomly play a voice
    private TimerRandom updateVoiceTime = new TimerRandom(3000, 45000);

    public ChristmasCarnageGame(ChristmasCarnageGameSetup setup)
    {
      // Empties the shared container before anything is built; it is cleared again below, just
      // before the nine managers are added.
      GameBase.ptr.EntityManagerContainer.Clear();

      this.gameMode = setup.gameMode;
      this.enablePowerUps = setup.enablePowerUps;

      // Trial builds ignore the chosen difficulty and always play on Normal.
      this.trial = Purchase.IsTrialMode();

      if (this.trial)
      {
        this.difficulty = DIFFICULTY.Normal;
      }
      else
      {
        this.difficulty = setup.difficulty;
      }

      // Every player card and the hi-score card are cut from this sheet.
      this.spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

      // storage

      GameBase.ptr.Storage.Read(storage, GameBase.ptr.storageContainerName());

      // Creates slots 0 to 8, which every other method indexes by number. The stored high score is
      // not applied here but later by UpdateStorage, once the read completes.
      GameBase.ptr.EntityManagerContainer.Clear();

      for (int i = 0; i < 9; i++)
      {
        GameBase.ptr.EntityManagerContainer.Add(new EntityManager());
      }

      // One player object per entry of setup.players, using the list index as its PlayerIndex and
      // passing that entry's flag through.
      for (int i = 0; i < setup.players.Count; i++)
      {
        this.players.Add(new ChristmasCarnagePlayer((PlayerIndex)i, setup.players[i]));
      }

      // Must run after the players list is filled, because it reads their entities.
      this.SetUpPlayerEntities();

      // Builds all four cards whatever the number of joined players. Unjoined cards and their
      // "Press Start" texts start fully transparent, and UpdateUI decides their visibility from
      // then on.
      for (int i = 0; i < 4; i++)
      {
        bool active = setup.players[i];

        // Cards sit 180 px apart along the top safe-area edge; for example, slot 2 is at
        // SafeAreaXOffset + 360.
        Vector2 position = Temp.Vector2(Resolution.SafeAreaXOffset + i * 180, Resolution.SafeAreaYOffset);

        Entity entityPlayerCard = EntityFactory.CreateSprite("PlayerGameCard" + i, this.spriteSheet, "PlayerGameCard", position);

        switch (i)
        {
          case 0:
            entityPlayerCard.Color = Color.Blue;
            break;
          case 1:
            entityPlayerCard.Color = Color.Red;
            break;
          case 2:
            entityPlayerCard.Color = Color.Green;
            break;
          case 3:
            entityPlayerCard.Color = Color.Yellow;
            break;
        }

        entityPlayerCard.Alpha = active ? playerCardActiveAlpha : 0.0f;

        // Adds a 20-pixel strip along the bottom of the card texture, which UpdateUI fills with
        // the remaining power-up time.
        entityPlayerCard.Add(new Texture2DProgressBarComponent(entityPlayerCard, Temp.Rectangle(0, (int)entityPlayerCard.TextureSize.Y - 20, (int)entityPlayerCard.TextureSize.X, 20)));
        this.entityManagerPlayerCards.Add(entityPlayerCard);
        GameBase.ptr.EntityManagerContainer[8].Add(entityPlayerCard);


        // Insets the score text 10 px right and 10 px down from the card's corner.
        position.X += 10;
        position.Y += 10;

        entityPlayerCard = EntityFactory.CreateText("PlayerScore" + i, FontType.Font7, position, active ? "0" : "Press Start", active ? Color.Black : Color.LightGray);
        entityPlayerCard.Alpha = active ? 1f : 0;

        this.entityManagerPlayerScores.Add(entityPlayerCard);
        GameBase.ptr.EntityManagerContainer[8].Add(entityPlayerCard);
      }

      // The hi-score card sits 350 px right of screen centre, on the same row as the player cards.
      Vector2 positionHighScore = Temp.Vector2((int)(Resolution.WidthHalf + 350), (int)Resolution.SafeAreaYOffset);

      Entity entityPlayerCardHighScore = EntityFactory.CreateSprite("HiScoreCard", this.spriteSheet, "PlayerGameCard", positionHighScore);

      entityPlayerCardHighScore.Color = Color.LightGray;
      entityPlayerCardHighScore.Alpha = playerCardActiveAlpha;

      GameBase.ptr.EntityManagerContainer[8].Add(entityPlayerCardHighScore);

      positionHighScore.X += 10;
      positionHighScore.Y += 10;

      // Kept as a field so that UpdateUI can rewrite it every frame from ScoreText.
      this.entityHighScoreText = EntityFactory.CreateText("score", FontType.Font7, positionHighScore, this.ScoreText(), Color.Black);

      GameBase.ptr.EntityManagerContainer[8].Add(this.entityHighScoreText);

      // The levels must exist before OnChangeLevel, which indexes into them.
      this.InitLevels();

      // Moves levelIndex and totalLevelCount from -1 to 0 and sets the first quota, background and
      // banner.
      this.OnChangeLevel(0 + 1);

      // UpdateMusic starts a game track on any frame where no music is current.
      GameBase.ptr.AudioManager.StopMusic();
    }

    /// <summary>
    /// Fills levels for the current mode. Arena mode gets one level whose key list mixes enemies
    /// from many story levels; other modes get the ordered story list. A key listed more than once
    /// gets a larger share of GetEnemyKey's random picks. OnChangeLevel calls this again after
    /// switching to Arena, clearing the list first.
    /// </summary>
    private void InitLevels()
    {
      Level level;

      if (GAME_MODE.Arena == this.gameMode)
      {
        level = new Level("gingerbread_man", 100000, 15, 100, "background_blue", "Arena! How long can you survive...", Color.White);
        
        level.enemyKeys.Add("snowflake");
        level.enemyKeys.Add("snowflake");
        level.enemyKeys.Add("bauble_1");
        level.enemyKeys.Add("bauble_2");
        level.enemyKeys.Add("bauble_3");
        level.enemyKeys.Add("holly2");
        level.enemyKeys.Add("holly1");
        level.enemyKeys.Add("bell");
        level.enemyKeys.Add("gift_2");
        level.enemyKeys.Add("gift_1");

        level.enemyKeys.Add("christmas_tree");
        level.enemyKeys.Add("christmas_tree");
        level.enemyKeys.Add("christmas_light_move_to_random_position");
        level.enemyKeys.Add("christmas_light_fast_move_to_random_position");

        level.enemyKeys.Add("gingerbread_man");
        level.enemyKeys.Add("gingerbread_man_fast");
        level.enemyKeys.Add("christmas_light");
        level.enemyKeys.Add("christmas_light_fast");

        level.enemyKeys.Add("mushroom");
        level.enemyKeys.Add("mushroom_fast");
        level.enemyKeys.Add("snowman");
        level.enemyKeys.Add("snowman_big");
        level.enemyKeys.Add("candle");
        level.enemyKeys.Add("candy_stick");
        level.enemyKeys.Add("skate");
        level.enemyKeys.Add("rocket_vertical_start_bottom");

        level.enemyKeys.Add("rocket_horizontal_start_right");
        level.enemyKeys.Add("rocket_horizontal_start_left");

        level.enemyKeys.Add("robin_horizontal_start_left");
        level.enemyKeys.Add("robin_horizontal_start_right");

        level.enemyKeys.Add("santa");
        level.enemyKeys.Add("berzerk_robot");
        level.enemyKeys.Add("berzerk_robot_move_accelerate");
        level.enemyKeys.Add("angel");
        level.enemyKeys.Add("space_invader_1");
        level.enemyKeys.Add("space_invader_2");

        this.levels.Add(level);
        // Returns early so that arena mode never receives the story levels.
        return;
      }

      // Base values that story levels scale; for example, the candy level passes 100 / 4 = 25 and
      // the gift level passes 175 + 87 = 262.
      int levelTimeUntilNextEnemyInitial = 100;
      int levelNumEnemiesToDestroyInitial = 175;

      string text = string.Empty;

      text = "You build a man in your garden and as the days pass you watch him melt away...";
      level = new Level("snowman", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial, "background_blue", text, Color.White);
      level.enemyKeys.Add("snowman");
      level.enemyKeys.Add("snowman");
      level.enemyKeys.Add("snowman");
      level.enemyKeys.Add("snowman_big");
      this.levels.Add(level);

      text = "Would you usually kill a tree and put it inside your house? Pretty on the outside... dead on the inside...";
      level = new Level("christmas_tree", levelNumEnemiesToDestroyInitial, 17, levelTimeUntilNextEnemyInitial, "background_trees", text, Color.Black);
      this.levels.Add(level);

      text = "The bells ring out to herald the coming of Christmas. You would prefer to have had a lie in.";
      level = new Level("bell", levelNumEnemiesToDestroyInitial - 20, 9, levelTimeUntilNextEnemyInitial, "background_night_sky", text, Color.White);
      this.levels.Add(level);

      text = "Your granddad tried to fix the lights and ended up blowing a fuse.";
      level = new Level("christmas_light_move_to_random_position", levelNumEnemiesToDestroyInitial, 17, levelTimeUntilNextEnemyInitial / 2, "background_rainbow", text, Color.Black);
      level.enemyKeys.Add("christmas_light_move_to_random_position");
      level.enemyKeys.Add("christmas_light_move_to_random_position");
      level.enemyKeys.Add("christmas_light_fast_move_to_random_position");
      level.enemyKeys.Add("christmas_light");
      this.levels.Add(level);

      text = "What fun it is to whiz around on a skate. Until you fall over, that is.";
      level = new Level("skate", levelNumEnemiesToDestroyInitial, 5, levelTimeUntilNextEnemyInitial / 2, "background_blue", text, Color.White);
      this.levels.Add(level);

      text = "Video games of yesteryear. Can you believe that you used to play them for hours at a time? You would now sooner play with a block of wood.";
      level = new Level("space_invader_1", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial / 2, "background_baubles", text, Color.White);
      level.enemyKeys.Add("space_invader_2");
      level.enemyKeys.Add("berzerk_robot_move_accelerate");
      level.enemyKeys.Add("berzerk_robot");
      this.levels.Add(level);

      text = "You used to love candy treats as a kid. Twenty years later all your teeth fell out...";
      level = new Level("candy_stick", levelNumEnemiesToDestroyInitial, 10, levelTimeUntilNextEnemyInitial / 4, "background_candy", text, Color.White);
      level.enemyKeys.Add("candy_stick");

      level.enemyKeys.Add("gingerbread_man_falling");

      this.levels.Add(level);

      text = "A treat in the shape of a man? Who would want to eat something like that?";
      level = new Level("gingerbread_man", levelNumEnemiesToDestroyInitial, 17, levelTimeUntilNextEnemyInitial, "background_candy", text, Color.White);
      level.enemyKeys.Add("gingerbread_man");
      level.enemyKeys.Add("gingerbread_man");
      level.enemyKeys.Add("gingerbread_man_fast");
      this.levels.Add(level);

      text = "Carol singers and angels. They seem to enjoy singing at my door. I would prefer if they just went away.";
      level = new Level("angel", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial / 2, "background_blue", text, Color.White);
      this.levels.Add(level);

      text = "The robin is an icon Christmas image. I wonder what he does the rest of the year?";
      level = new Level("robin_horizontal_start_left", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial / 2, "background_night_sky", text, Color.White);
      level.enemyKeys.Add("robin_horizontal_start_left");
      level.enemyKeys.Add("robin_horizontal_start_left");
      level.enemyKeys.Add("robin_horizontal_start_right");
      level.enemyKeys.Add("robin_horizontal_start_right");
      level.enemyKeys.Add("robin_horizontal_start_right");
      level.enemyKeys.Add("angel_no_fire");
      this.levels.Add(level);

      text = "Lovely twinkly Christmas lights. If one doesn't work, none of them work. I wonder which one?";
      level = new Level("christmas_light", levelNumEnemiesToDestroyInitial, 16, levelTimeUntilNextEnemyInitial, "background_rainbow", text, Color.Black);
      level.enemyKeys.Add("christmas_light");
      level.enemyKeys.Add("christmas_light");
      level.enemyKeys.Add("christmas_light");
      level.enemyKeys.Add("christmas_light");
      level.enemyKeys.Add("christmas_light_fast");
      level.enemyKeys.Add("christmas_light_move_to_random_position");
      this.levels.Add(level);

      text = "Your granddad tells you about the toys he used to play with as a child. They were all rubbish.";
      level = new Level("rocket_horizontal_start_left", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial / 2, "background_night_sky", text, Color.White);
      level.enemyKeys.Add("rocket_horizontal_start_right");
      this.levels.Add(level);

      text = "Christmas is a time for buying things that people don't want at a price you can't afford.";
      level = new Level("gift_1", levelNumEnemiesToDestroyInitial + levelNumEnemiesToDestroyInitial / 2, 17, levelTimeUntilNextEnemyInitial, "background_blue", text, Color.White);
      level.enemyKeys.Add("gift_2");
      this.levels.Add(level);

      text = "The same Christmas programmes repeated from last year. They weren't any good last year. Did they think you would forget?";
      level = new Level("mushroom", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial, "background_rainbow", text, Color.Black);
      level.enemyKeys.Add("mushroom");
      level.enemyKeys.Add("eye");
      level.enemyKeys.Add("mushroom_fast");
      level.enemyKeys.Add("candle");
      this.levels.Add(level);

      text = "The toys of Christmas past. Can you believe you used to play with things that didn't have batteries or plug into the mains?";
      level = new Level("rocket_vertical_start_bottom", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial / 2, "background_night_sky", text, Color.White);
      this.levels.Add(level);

      text = "There's a reason that holly cuts your fingers if you touch it. It doesn't want you to touch it.";
      level = new Level("holly1", levelNumEnemiesToDestroyInitial, 17, levelTimeUntilNextEnemyInitial, "background_trees", text, Color.Black);
      level.enemyKeys.Add("holly2");
      this.levels.Add(level);

      text = "Snowball fights and sledging, what fun. Not so fun when your dad wrote off his car when it skidded on the ice.";
      level = new Level("snowflake", levelNumEnemiesToDestroyInitial + levelNumEnemiesToDestroyInitial / 2, 12, levelTimeUntilNextEnemyInitial, "background_night_sky", text, Color.White);
      this.levels.Add(level);

      text = "So pretty and fragile to the touch. Break one and you may cut yourself.";
      level = new Level("bauble_1", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial, "background_baubles", text, Color.White);
      level.enemyKeys.Add("bauble_2");
      level.enemyKeys.Add("bauble_3");
      this.levels.Add(level);

      text = "Lovely food... but you eat so much you literally cannot move from your chair for hours afterwards. Bigger trousers?";
      level = new Level("wine", levelNumEnemiesToDestroyInitial, 30, levelTimeUntilNextEnemyInitial / 4, "background_blue", text, Color.White);
      level.enemyKeys.Add("wine");
      level.enemyKeys.Add("wine");
      level.enemyKeys.Add("turkey");
      level.enemyKeys.Add("pudding");
      this.levels.Add(level);
      

      text = "Putting up the decorations. Every year a few more get broken...";
      level = new Level("bauble_1_bounce_left", levelNumEnemiesToDestroyInitial, 12, levelTimeUntilNextEnemyInitial, "background_baubles", text, Color.White);
      level.enemyKeys.Add("rocket_horizontal_start_left");
      this.levels.Add(level);

      text = "Your mom told you never to talk to strangers. She also told you that once a year an old man will come into your room at night when you are asleep...";
      level = new Level("santa", levelNumEnemiesToDestroyInitial / 2, 9, levelTimeUntilNextEnemyInitial / 2, "background_blue", text, Color.White);
      level.enemyKeys.Add("santa_firing");
      this.levels.Add(level);
    }

    /// <summary>
    /// Adds each player that has an entity to slot 6 and counts them. Only with two or more such
    /// players are the entities moved into a square 100 px diagonally from screen centre, from
    /// player 0 at top-left to player 3 at bottom-right. A lone player keeps the position its
    /// entity was created with.
    /// </summary>
    private void SetUpPlayerEntities()
    {
      int numActive = 0;

      for (int i = 0; i < this.players.Count; i++)
      {
        if (null != this.players[i].entity)
        {
          numActive++;
          GameBase.ptr.EntityManagerContainer[6].Add(this.players[i].entity);
        }
      }

      if (numActive > 1)
      {
        Vector2 center = Temp.Vector2(Resolution.WidthHalf, Resolution.HeightHalf);

        if (this.players[0].entity != null)
        {
          this.players[0].entity.Position = Temp.Vector2(center.X - 100, center.Y - 100);
        }

        if (this.players[1].entity != null)
        {
          // With a centre of (640, 360), player 1 would stand at (740, 260).
          this.players[1].entity.Position = Temp.Vector2(center.X + 100, center.Y - 100);
        }

        if (this.players[2].entity != null)
        {
          this.players[2].entity.Position = Temp.Vector2(center.X - 100, center.Y + 100);
        }

        if (this.players[3].entity != null)
        {
          this.players[3].entity.Position = Temp.Vector2(center.X + 100, center.Y + 100);
        }
      }
    }

    /// <summary>
    /// Builds the two-line hi-score card text. The second line shows the trial tag in trial mode
    /// and otherwise the mode; in sequential play it shows the 1-based level, so levelIndex 2 of 21
    /// levels gives "Level : 3 of 21".
    /// </summary>
    private string ScoreText()
    {
      string text = "Hi Score : " + this.highScore.ToString();

      if (this.trial)
      {
        text += "\n(Trial)";
      }
      else
      {
        switch (this.gameMode)
        {
          case GAME_MODE.Sequential:
            text += "\nLevel : " + (this.levelIndex + 1).ToString() + " of " + this.levels.Count.ToString();
            break;
          case GAME_MODE.Arena:
            text += "\n(Arena)";
            break;
          default:
            text += "\n(Random levels)";
            break;
        }
      }

      return text;
    }

    /// <summary>
    /// Maps a pickup's Name back to its PowerUp value by comparing it against each enum name below
    /// Max. No match yields Max, which OnPowerUp's default branch then hands to the player.
    /// </summary>
    private PowerUp PowerUpFromKey(string key)
    {
      for (int i = 0; i != (int)PowerUp.Max; ++i)
      {
        if (((PowerUp)i).ToString() == key)
        {
          return (PowerUp)i;
        }
      }

      return PowerUp.Max;
    }

    /// <summary>
    /// Fixed 20-second gap between pickup spawns.
    /// </summary>
    private int GetTimeUntilNextPowerUpInMS()
    {
      return 20000;
    }

    private PowerUp GetRandomPowerUp()
    {
      return (PowerUp)GameBase.ptr.Rand.GetInt((int)PowerUp.Max);
    }

    /// <summary>
    /// Spawns a random pickup at a random spot inside the screen, inset by the safe-area offset. It
    /// is created under its enum name as the factory key, and PowerUpFromKey later matches against
    /// that name. It starts at scale 0 and grows to full size.
    /// </summary>
    private void CreatePowerUp()
    {
      Entity entityPowerUp = EntityFactory.Create(this.GetRandomPowerUp().ToString(), SpatialHelper.RandomPositionInsideScreen(Resolution.SafeAreaXOffset), 0, Temp.Vector2(35, 37));
      entityPowerUp.Scale = 0;
      entityPowerUp.ScaleTo(1000, 1f);
    }

    /// <summary>
    /// The level's spawn interval, divided by the number of living players when there is more than
    /// one; for example, 100 ms with three players gives 33 ms.
    /// </summary>
    private int GetTimeUntilNextEnemyInMS()
    {
      int timeUntilNextEnemy = this.levels[this.levelIndex].timeUntilNextEnemy;

      if (this.numActivePlayers > 1)
      {
        timeUntilNextEnemy /= this.numActivePlayers;
      }

      return timeUntilNextEnemy;
    }

    /// <summary>
    /// Raises the level cap by half for multiplayer, then adjusts it for difficulty with a floor of
    /// 5. For example, 12 with two players becomes 18, and 24 on Hard; 5 on Easy drops to 1 and is
    /// raised back to 5.
    /// </summary>
    private int GetMaxEnemiesOnScreen()
    {
      int maxEnemies = this.levels[this.levelIndex].maxEnemiesOnScreen;

      if (this.numActivePlayers > 1)
      {
        maxEnemies += (maxEnemies / 2);
      }

      if(DIFFICULTY.Easy == this.difficulty)
      {
        maxEnemies -= 4;
      }
      else if(DIFFICULTY.Hard == this.difficulty)
      {
        maxEnemies += 6;
      }

      if (maxEnemies < 5)
      {
        maxEnemies = 5;
      }

      return maxEnemies;
    }

    /// <summary>
    /// Single-key levels skip the random draw; otherwise any listed key can be chosen, and
    /// duplicates weight the odds.
    /// </summary>
    private string GetEnemyKey()
    {
      if (1 == this.levels[this.levelIndex].enemyKeys.Count)
      {
        return this.levels[this.levelIndex].enemyKeys[0];
      }

      return this.levels[this.levelIndex].enemyKeys[GameBase.ptr.Rand.GetInt(this.levels[this.levelIndex].enemyKeys.Count)];
    }

    /// <summary>
    /// Finds the player who owns a bullet by matching the player's entity against the bullet's
    /// Owner.e. It returns null when no player matches, and the caller then awards no score.
    /// </summary>
    private ChristmasCarnagePlayer GetPlayerFromEntity(Entity entity)
    {
      foreach (var p in this.players)
      {
        if (p.entity == entity.Owner.e)
        {
          return p;
        }
      }

      return null;
    }

    /// <summary>
    /// Reflects the living-player count from the last collision pass, since numActivePlayers is
    /// only recounted there.
    /// </summary>
    private bool GameInProgress()
    {
      return 0 != this.numActivePlayers;
    }

    /// <summary>
    /// Runs once after the last player dies. It clears any scrolling level text, shows a growing,
    /// bobbing "Game Over!" in the current level colour, and scrolls a closing line chosen by trial
    /// status, mode and levels reached. Outside trial mode it plays the hi-score voice if the
    /// record rose, then writes the high score and arena unlock through a new storage object.
    /// </summary>
    private void OnGameOver()
    {
      if (null != this.entityLevelChangedText)
      {
        this.entityLevelChangedText.FadeAndDie(250);
        this.entityLevelChangedText = null;
      }

      if (null != this.entityLevelMessageText)
      {
        this.entityLevelMessageText.FadeAndDie(250);
        this.entityLevelMessageText = null;
      }

      this.entityGameOverText = EntityFactory.CreateText("text", FontType.Font10, Temp.Vector2(Resolution.WidthHalf, Resolution.HeightHalf), "Game Over!", this.levelColor, Vector2.Zero, TextProperties.Centered);
      this.entityGameOverText.Scale = 0.1f;
      this.entityGameOverText.ScaleTo(800, 1.7f);
      this.entityGameOverText.FadeIn(800);
      this.entityGameOverText.StartBob();
      GameBase.ptr.EntityManagerContainer[8].Add(this.entityGameOverText);

      string game_over_text = string.Empty;

      if (this.trial)
      {
        game_over_text = "Purchase game to save your high score...";
      }
      else if (GAME_MODE.Sequential != this.gameMode)
      {
        game_over_text = "Whew... thank goodness it's over...";
      }
      else
      {
        game_over_text = "Congratulations! You are an expert shooter!";

        // Grades on totalLevelCount: values below 3, 7, 12 and 17 give progressively kinder lines,
        // and 17 or more keeps the congratulation. Any value below 12 also plays the failure
        // voice.
        if (this.totalLevelCount < 3)
        {
          game_over_text = "Hmm... you didn't do very well I'm afraid...";
        }
        else if (this.totalLevelCount < 7)
        {
          game_over_text = "Oh that's a shame... I'm sure you can do better";
        }
        else if (this.totalLevelCount < 12)
        {
          game_over_text = "Not bad... almost half way through...";
        }
        else if (this.totalLevelCount < 17)
        {
          game_over_text = "A decent session... well done!";
        }

        if (this.totalLevelCount < 12)
        {
          GameBase.ptr.AudioManager.PlayVoice("voice_end_game_failed", true);
        }
      }

      // display end game message
      this.entityLevelMessageText = EntityFactory.CreateText("gameOverText", FontType.Font9, Temp.Vector2(Resolution.Width - 50, Resolution.Height - Resolution.SafeAreaYOffset - ChristmasCarnageGame.boundsRadius), game_over_text, this.levelColor, Vector2.Zero, TextProperties.Left);
      this.entityLevelMessageText.MoveToTrivial(200f, Temp.Vector2(-ChristmasCarnageGame.entityLevelChangedTextXOffset, this.entityLevelMessageText.Position.Y));
      this.entityLevelMessageText.Alpha = 0.5f;
      GameBase.ptr.EntityManagerContainer[0].Add(this.entityLevelMessageText);

      if (this.trial == false)
      {
        if (this.highScore > this.startHighScore)
        {
          GameBase.ptr.AudioManager.PlayVoice("voice_hi_score", true);
        }

        this.storage = new ChristmasCarnageStorage();
        this.storage.highScore = this.highScore;
        this.storage.unlockedArena = this.unlockedArena;
        GameBase.ptr.Storage.Write(this.storage, GameBase.ptr.storageContainerName());
      }
    }

    /// <summary>
    /// The result of OnHit gates the death voice. When the hit leaves the player dead, their score
    /// is recorded if it beats the high score, because UpdateUI only raises highScore for living
    /// players.
    /// </summary>
    private void OnHitPlayer(ChristmasCarnagePlayer player)
    {
      if(player.OnHit())
      {
        GameBase.ptr.AudioManager.PlayVoice("voice_death", true);

        if (false == player.IsAlive() && player.score > this.highScore)
        {
          this.highScore = player.score;
        }
      }
    }

    /// <summary>
    /// Applies a collected pickup. A smart bomb walks slot 5 from the end and costs every living
    /// enemy hit points on the player's behalf, scoring each one it kills; these kills are not
    /// added to numEnemiesDestroyed. An extra life adds one hit point, which the HUD shows as
    /// lives. Any other value becomes the player's timed power-up, lasting the pickup's TimeToLive
    /// variant.
    /// </summary>
    private void OnPowerUp(ChristmasCarnagePlayer player, Entity entityPowerUp, PowerUp thisPowerUp)
    {
      GameBase.ptr.AudioManager.PlayVoice("voice_power_up", true);

      switch (thisPowerUp)
      {
        case PowerUp.SmartBomb:

          for (int i = GameBase.ptr.EntityManagerContainer[5].Count - 1; i >= 0; --i)
          {
            Entity entity = GameBase.ptr.EntityManagerContainer[5][i];
            if (entity.isAlive())
            {
              entity.OnLoseHP(player.entity);

              if (false == entity.isAlive())
              {
                player.score += entity.VariantsDB.GetInt(VariantCommonNames.BonusScore);
              }
            }
          }

          break;

        case PowerUp.ExtraLife:
          player.entity.HitPoints += 1;
          break;

        default:
          player.OnPowerUp(thisPowerUp, entityPowerUp.VariantsDB.GetInt(VariantCommonNames.TimeToLive));
          break;
      }
    }

    /// <summary>
    /// Replaces the level banner and flavour line, deleting any that are still on screen, and takes
    /// the current level's text colour so that later game-over text matches. Both start at the
    /// right screen edge and move left until UpdateLevelText deletes them.
    /// </summary>
    private void CreateOnChangeLevelMessage(string levelChangeStr, string messageStr)
    {
      if (null != this.entityLevelChangedText)
      {
        this.entityLevelChangedText.State.deleteMe(true);
      }

      this.levelColor = this.levels[this.levelIndex].textColor;

      // display level changed message
      this.entityLevelChangedText = EntityFactory.CreateText("text", FontType.Font10, Temp.Vector2(Resolution.Width, Resolution.HeightHalf - 100), levelChangeStr, this.levelColor, Vector2.Zero, TextProperties.Left);
      this.entityLevelChangedText.MoveToTrivial(500f, Temp.Vector2(-ChristmasCarnageGame.entityLevelChangedTextXOffset, this.entityLevelChangedText.Position.Y));
      this.entityLevelChangedText.Scale = 2f;
      this.entityLevelChangedText.Alpha = 0.2f;
      GameBase.ptr.EntityManagerContainer[0].Add(this.entityLevelChangedText);

      GameBase.ptr.AudioManager.PlaySound("level_change");

      if (null != this.entityLevelMessageText)
      {
        this.entityLevelMessageText.State.deleteMe(true);
      }

      // display level message
      this.entityLevelMessageText = EntityFactory.CreateText("text", FontType.Font9, Temp.Vector2(Resolution.Width, Resolution.Height - Resolution.SafeAreaYOffset - ChristmasCarnageGame.boundsRadius), messageStr, this.levelColor, Vector2.Zero, TextProperties.Left);
      this.entityLevelMessageText.MoveToTrivial(150f, Temp.Vector2(-ChristmasCarnageGame.entityLevelChangedTextXOffset, this.entityLevelMessageText.Position.Y));
      this.entityLevelMessageText.Alpha = 0.7f;
      GameBase.ptr.EntityManagerContainer[0].Add(this.entityLevelMessageText);
    }

    /// <summary>
    /// Steps the level by change; a change of 0 does nothing. Random mode ignores the step and
    /// draws any level except the previous random one. Passing the last sequential level ends the
    /// story: it switches to arena mode, unlocks the arena, turns off pickups and reloads the level
    /// list. A negative step wraps to the last level. It then sets the quota, the background and,
    /// outside arena mode, the level banner.
    /// </summary>
    private void OnChangeLevel(int change)
    {
      if (0 != change)
      {
        int nextIndex = this.levelIndex + change;
        totalLevelCount += change;

        if (GAME_MODE.Random == gameMode)
        {
          do
          {
            nextIndex = GameBase.ptr.Rand.GetInt(this.levels.Count);
          }
          while (nextIndex == this.lastRandomLevel);

          this.lastRandomLevel = nextIndex;
        }

        bool endGame = false;

        if (nextIndex >= this.levels.Count)
        {
          nextIndex = 0;
          this.unlockedArena = 1;
          this.gameMode = GAME_MODE.Arena;
          endGame = true;
          this.enablePowerUps = false;

          this.levels.Clear();
          this.InitLevels();
          this.levelIndex = 0;
        }
        else if (nextIndex < 0)
        {
          nextIndex = this.levels.Count - 1;
        }

        this.levelIndex = nextIndex;
        this.numEnemiesDestroyed = 0;
        this.numEnemiesToDestroy = this.levels[this.levelIndex].numEnemiesToDestroy;

        // For example, 175 on Hard doubles to 350 and becomes 700 with two players; a trial game
        // always plays on Normal, so 175 becomes (int)(175 * 0.75) = 131.
        if(DIFFICULTY.Easy == this.difficulty)
        {
          this.numEnemiesToDestroy = (int)(this.numEnemiesToDestroy * 0.5f);
        }
        else if(DIFFICULTY.Hard == this.difficulty)
        {
          this.numEnemiesToDestroy = (int)(this.numEnemiesToDestroy * 2f);
        }

        if (this.numActivePlayers > 1)
        {
          this.numEnemiesToDestroy *= this.numActivePlayers;
        }

        if(this.trial)
        {
          this.numEnemiesToDestroy = (int)(this.numEnemiesToDestroy * 0.75f);
        }

        // Must run before the banner is created, because UpdateBackground fades out everything in
        // slot 0, which is where the new texts are added.
        this.UpdateBackground(this.levels[this.levelIndex].background);

        if (GAME_MODE.Arena != this.gameMode)
        {
          // The first level gets no new-level voice.
          if (this.levelIndex > 0)
          {
            GameBase.ptr.AudioManager.PlayVoice("voice_new_level", true);
          }

          // display level changed message
          this.CreateOnChangeLevelMessage("Level " + (1 + this.levelIndex).ToString(), this.levels[this.levelIndex].text);
        }
        else
        {
          // Arena mode entered from the constructor shows no banner, so enemies start spawning at
          // once.
          if (endGame)
          {
            GameBase.ptr.AudioManager.PlayVoice("voice_end_game_success", true);

            this.CreateOnChangeLevelMessage("Congratulations, you have saved Christmas!", "Now the true meaning of Christmas is... time off from work or school to play your new game...");
            this.entityLevelChangedText.Scale = 1.2f;
          }
        }
      }
    }

    /// <summary>
    /// When no track is current, steps musicIndex through 0, 1 and 2 and back to 0, so three tracks
    /// play in turn. The first step, from -1, picks the first track.
    /// </summary>
    private void UpdateMusic(GameTime gameTime)
    {
      if (string.Empty == GameBase.ptr.AudioManager.CurrentMusic)
      {
        string track = string.Empty;

        this.musicIndex++;

        if (3 == this.musicIndex)
        {
          this.musicIndex = 0;
        }

        switch (this.musicIndex)
        {
          case 0:
            track = "The Cannery";
            break;

          case 1:
            track = "Sugar Plum Dark Mix";
            break;

          default:
            track = "Spazzmatica Polka";
            break;
        }

        GameBase.ptr.AudioManager.PlayMusic(track);
      }
    }

    /// <summary>
    /// Counts down only while pickups are enabled. On expiry it spawns a pickup only if fewer than
    /// five are present, but resets the 20-second timer in either case.
    /// </summary>
    private void UpdatePowerUps(GameTime gameTime)
    {
      if (this.enablePowerUps)
      {
        this.timeUntilNextPowerUpInMS -= gameTime.ElapsedGameTime.Milliseconds;

        if (this.timeUntilNextPowerUpInMS < 0)
        {
          if (GameBase.ptr.EntityManagerContainer[2].Count < 5)
          {
            this.CreatePowerUp();
          }

          this.timeUntilNextPowerUpInMS = this.GetTimeUntilNextPowerUpInMS();
        }
      }
    }

    private void UpdatePlayers(GameTime gameTime)
    {
      foreach (var p in this.players)
      {
        p.Update(gameTime);
      }
    }

    /// <summary>
    /// Spawns only while no level banner is scrolling and the quota is not yet met. The timer stops
    /// counting once it is at or below zero, so a full screen holds the spawn until there is room;
    /// the enemy then spawns at once and a new interval starts.
    /// </summary>
    private void UpdateEnemies(GameTime gameTime)
    {
      if (null == this.entityLevelChangedText)
      {
        if (this.numEnemiesDestroyed < this.numEnemiesToDestroy)
        {
          if (this.timeUntilNextEnemyInMS > 0)
          {
            this.timeUntilNextEnemyInMS -= gameTime.ElapsedGameTime.Milliseconds;
          }

          if (this.timeUntilNextEnemyInMS <= 0)
          {
            if (GameBase.ptr.EntityManagerContainer[5].Count < this.GetMaxEnemiesOnScreen())
            {
              EntityFactory.Create(this.GetEnemyKey(), Vector2.Zero, 0, Vector2.Zero, GameBase.ptr.EntityManagerContainer[5], GameBase.ptr.EntityManagerContainer[6]);

              this.timeUntilNextEnemyInMS = this.GetTimeUntilNextEnemyInMS();
            }
          }
        }
      }
    }

    /// <summary>
    /// Deletes the banner at -1500 and the message at -1000. Setting entityLevelChangedText to null
    /// is what lets UpdateEnemies resume spawning.
    /// </summary>
    private void UpdateLevelText()
    {
      if (null != this.entityLevelChangedText)
      {
        if (this.entityLevelChangedText.Position.X <= -ChristmasCarnageGame.entityLevelChangedTextXOffset)
        {
          this.entityLevelChangedText.State.deleteMe(true);
          this.entityLevelChangedText = null;
        }
      }

      if (null != this.entityLevelMessageText)
      {
        if (this.entityLevelMessageText.Position.X <= -1000f)
        {
          this.entityLevelMessageText.State.deleteMe(true);
          this.entityLevelMessageText = null;
        }
      }
    }

    /// <summary>
    /// A level ends only when its quota is met and slot 5 is empty, so stragglers must be cleared
    /// first. With no living players, OnGameOver runs once, then gameOverTime counts down from 7000
    /// ms before the screen exits.
    /// </summary>
    private void UpdateGameState(GameTime gameTime)
    {
      // see if end game

      if (this.GameInProgress())
      {
        if (this.numEnemiesDestroyed >= this.numEnemiesToDestroy)
        {
          if (0 == GameBase.ptr.EntityManagerContainer[5].Count)
          {
            this.OnChangeLevel(1);
          }
        }
      }
      else
      {
        if (null == this.entityGameOverText)
        {
          this.OnGameOver();
        }

        this.gameOverTime -= gameTime.ElapsedGameTime.Milliseconds;
        if (this.gameOverTime <= 0)
        {
          this.OnExitGame();
        }
      }

      // in case the game is left in trial and returned via an Off/On switch

      if (this.trial != Purchase.IsTrialMode())
      {
        // A change in trial status mid-session ends the game, because difficulty and saving were
        // both fixed from the trial flag at construction.
        this.OnExitGame();
      }
    }

    /// <summary>
    /// Refreshes the HUD each frame. A living player's card shows at 0.5 alpha with score, lives
    /// and any power-up name; a dead player with points stays faint at 0.1 showing only the score;
    /// a slot with no points is hidden. The progress bar shows power-up time left over its maximum,
    /// so 3000 of 12000 fills a quarter. A dead player's leftover power-up is replaced with Max.
    /// </summary>
    private void UpdateUI()
    {
      this.entityHighScoreText.SetText(this.ScoreText());

      for (int i = 0; i < 4; ++i)
      {
        ChristmasCarnagePlayer player = this.players[i];

        bool active = player.IsAlive();
        bool forceAlphaVisible = (player.score > 0);

        this.entityManagerPlayerCards[i].Alpha = active ? 0.5f : forceAlphaVisible ? 0.1f : 0;

        if (active)
        {
          string text = this.players[i].score.ToString() + "\nLives : " + player.entity.HitPoints.ToString();

          if (player.PowerUpActive())
          {
            text += "\n" + PowerUpHelper.PowerUpToString(player.powerUp);
          }

          this.entityManagerPlayerScores[i].SetText(text);

          if (player.score > this.highScore)
          {
            this.highScore = this.players[i].score;
          }

          if (player.PowerUpActive())
          {
            float speed = 1.0f / (float)player.powerUpTimeMax;
            this.entityManagerPlayerCards[i].SetProgress(speed * player.powerUpTimeLeft);
          }
          else
          {
            this.entityManagerPlayerCards[i].SetProgress(0);
          }
        }
        else if (forceAlphaVisible)
        {
          this.entityManagerPlayerScores[i].SetText(this.players[i].score.ToString());

          if (player.PowerUpActive())
          {
            player.OnPowerUp(PowerUp.Max, 0);
          }
        }
      }
    }

    /// <summary>
    /// Prefixes the texture folder and acts only on a new name, so consecutive levels on the same
    /// background keep it. Every entity in slot 0, including any scrolling text, fades out over
    /// 1000 while the new background fades in.
    /// </summary>
    private void UpdateBackground(string name)
    {
      name = "textures/backgrounds/" + name;

      if (name != this.background)
      {
        this.background = name;

        foreach (Entity e in GameBase.ptr.EntityManagerContainer[0])
        {
          e.FadeAndDie(1000);
        }

        Entity entityBackground = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get(name));
        GameBase.ptr.EntityManagerContainer[0].Add(entityBackground);
        entityBackground.FadeIn(1000);
      }
    }

    /// <summary>
    /// Applies the saved high score and arena flag once the read finishes, then sets storage to
    /// null so this happens once. Until then, highScore stays at 0.
    /// </summary>
    private void UpdateStorage()
    {
      if (null != this.storage && true == this.storage.done)
      {
        this.highScore = this.storage.highScore;
        this.startHighScore = this.highScore;
        this.unlockedArena = this.storage.unlockedArena;
        this.storage = null;
      }
    }

    /// <summary>
    /// Runs the frame's hit tests. It counts each living player into numActivePlayers, lets a
    /// player with no active power-up collect pickups, deletes enemy bullets that touch the player,
    /// and trades damage with enemies the player touches. It then tests every player bullet against
    /// every enemy. Kills by contact or by bullet add to numEnemiesDestroyed and award the enemy's
    /// BonusScore to the responsible player.
    /// </summary>
    private void UpdateCollisions()
    {
      this.numActivePlayers = 0;

      foreach (ChristmasCarnagePlayer player in this.players)
      {
        if (player.IsAlive())
        {
          this.numActivePlayers++;

          if (false == player.PowerUpActive())
          {
            // power up with player

            foreach (Entity entityPowerUp in GameBase.ptr.EntityManagerContainer[2])
            {
              if (entityPowerUp.isAlive())
              {
                if (player.entity.BoundsIntersects(entityPowerUp))
                {
                  this.OnPowerUp(player, entityPowerUp, this.PowerUpFromKey(entityPowerUp.Name));

                  // The pickup is used up by knocking 10 hit points off it.
                  entityPowerUp.HitPoints -= 10;
                }
              }
            }
          }

          // enemy bullet with player

          for (int i = GameBase.ptr.EntityManagerContainer[3].Count - 1; i >= 0 && player.IsAlive(); --i)
          {
            // The loop stops once the player dies, so no further hits land on a dead player in the
            // same frame.
            Entity entityEnemyBullet = GameBase.ptr.EntityManagerContainer[3][i];
            if (entityEnemyBullet.BoundsIntersects(player.entity))
            {
              entityEnemyBullet.State.deleteMe(true);

              this.OnHitPlayer(player);
            }
          }

          // enemies with players

          for (int i = GameBase.ptr.EntityManagerContainer[5].Count - 1; i >= 0 && player.IsAlive(); --i)
          {
            Entity entityEnemy = GameBase.ptr.EntityManagerContainer[5][i];

            if (entityEnemy.isAlive())
            {
              if (player.entity.BoundsIntersects(entityEnemy))
              {
                // Contact hurts both sides: the player takes a hit, and the enemy loses hit points
                // credited to the player's entity.
                this.OnHitPlayer(player);

                entityEnemy.OnLoseHP(player.entity);

                if (false == entityEnemy.isAlive())
                {
                  this.numEnemiesDestroyed++;

                  player.score += entityEnemy.VariantsDB.GetInt(VariantCommonNames.BonusScore);
                }
              }
            }
          }
        }
      }

      // enemies with player bullets

      for (int b = GameBase.ptr.EntityManagerContainer[5].Count - 1; b >= 0; --b)
      {
        // The inner loop stops once this enemy dies, so later bullets are not spent on it.
        Entity entityEnemy = GameBase.ptr.EntityManagerContainer[5][b];

        for (int i = GameBase.ptr.EntityManagerContainer[4].Count - 1; i >= 0 && entityEnemy.isAlive(); --i)
        {
          Entity entityPlayerBullet = GameBase.ptr.EntityManagerContainer[4][i];
          if (entityPlayerBullet.BoundsIntersects(entityEnemy))
          {
            // Each hit costs the bullet a hit point as well as the enemy.
            entityPlayerBullet.OnLoseHP(null);

            entityEnemy.OnLoseHP(entityPlayerBullet);

            if (false == entityEnemy.isAlive())
            {
              this.numEnemiesDestroyed++;

              ChristmasCarnagePlayer player = this.GetPlayerFromEntity(entityPlayerBullet);
              if (player != null)
              {
                player.score += entityEnemy.VariantsDB.GetInt(VariantCommonNames.BonusScore);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// When the random timer fires and no voice is already playing, plays an in-game voice line
    /// without interrupting anything.
    /// </summary>
    private void UpdateVoice(GameTime gameTime)
    {
      if (this.updateVoiceTime.Update(gameTime))
      {
        if (false == GameBase.ptr.AudioManager.IsPlayingVoice())
        {
          GameBase.ptr.AudioManager.PlayVoice("voice_game_in_progress", false);
        }
      }
    }

    /// <summary>
    /// Entities advance first, so collisions test this frame's positions. UpdateGameState runs even
    /// after game over so that its countdown still ticks, and the player, HUD, music and storage
    /// updates run in every state.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
      base.Update(gameTime);
      GameBase.ptr.EntityManagerContainer.Update(gameTime);

      if (this.GameInProgress())
      {
        this.UpdateVoice(gameTime);

        this.UpdateCollisions();

        this.UpdateEnemies(gameTime);

        this.UpdatePowerUps(gameTime);

        this.UpdateLevelText();
      }

      this.UpdateGameState(gameTime);

      this.UpdatePlayers(gameTime);

      this.UpdateUI();

      this.UpdateMusic(gameTime);

      this.UpdateStorage();

      if (this.exitGame)
      {
        this.OnExitGame();
      }
    }

    /// <summary>
    /// Stops all audio before leaving the screen stack.
    /// </summary>
    private void OnExitGame()
    {
      GameBase.ptr.AudioManager.StopMusic();
      GameBase.ptr.AudioManager.StopAllSounds();

      GameBase.ptr.RemoveScreen(this);
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
      base.Draw(spriteBatch);
      GameBase.ptr.EntityManagerContainer.Draw(spriteBatch);
    }

    /// <summary>
    /// While the game runs, each pad's input goes to its player. Start, Back or BigButton on a
    /// living player's pad, or on any pad when only one player is left, opens the options screen
    /// for that pad. Losing window focus, having no controller connected or pressing Escape also
    /// opens it, for the active player index.
    /// </summary>
    public override bool HandleInput(InputState input)
    {
      PlayerIndex playerIndex;

      if (this.GameInProgress())
      {
        for (int i = 0; i < 4; ++i)
        {
          this.players[i].HandleInput(input);

          if (this.players[i].IsAlive() || 1 == numActivePlayers)
          {
            PlayerIndex index = (PlayerIndex)i;

            if (input.IsNewButtonPress(Buttons.Start, index, out playerIndex) ||
            input.IsNewButtonPress(Buttons.Back, index, out playerIndex) ||
            input.IsNewButtonPress(Buttons.BigButton, index, out playerIndex))
            {
              GameBase.ptr.AddScreen(new ChristmasCarnageOptions(this, index));
            }
          }
        }

        if (false == GameBase.ptr.IsActive ||
        false == input.AnyControllersConnected ||
        input.IsNewKeyPress(Microsoft.Xna.Framework.Input.Keys.Escape))
        {
          GameBase.ptr.AddScreen(new ChristmasCarnageOptions(this, GameBase.ptr.InputState.ActivePlayerIndex()));
        }
      }

      GameBase.ptr.EntityManagerContainer.HandleInput(input);

      return base.HandleInput(input);
    }
  }
}
