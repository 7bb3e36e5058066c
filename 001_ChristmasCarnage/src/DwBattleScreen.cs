/*
 * Runs one map of a campaign. The constructor records the map name in static Map.mapToLoad and
 * installs a fresh global MapManager. LoadContent loads that manager, initialises the player, then
 * resolves the pending map. Update drives the map, resolves any further map switch, and watches
 * MapManager.state. Once the state leaves InProgress it shows a single result message, which ends
 * the battle through OnBattleFinished after a delay or on A or Enter. Draw renders the map, then
 * entities, then a HUD with hit points and weapon icon.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

using _Core;

namespace _Game
{
  internal class DwBattleScreen : GameScreen
  {
    EntityManager entityManager = new EntityManager();
    Texture2D hudBackground;
    Rectangle hudRectangle;
    ContentManager contentManager;
    SpriteSheet spriteSheet;
    Entity entityHUDWeapon;
    /// <summary>
    /// Null until the battle ends; once set, it stops the finish message from being created again.
    /// </summary>
    Entity battleFinishedEntity;

    /// <summary>
    /// Compared by reference on each draw so the weapon icon is rebuilt only when the weapon
    /// changes.
    /// </summary>
    VariantContainer currentWeaponVariantContainer;

    Campaign campaign;

    public DwBattleScreen(string mapName, Campaign _campaign)
    {
      GC.Collect();

      campaign = _campaign;
      spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

      // Static hand-off read by UpdateMapToLoad.
      Map.mapToLoad = mapName;
      // Maps are loaded through this manager so UnloadContent can release them with the screen.
      contentManager = new ContentManager(GameBase.ptr.Services, GameBase.ptr.Content.RootDirectory);

      // Each battle replaces the global MapManager.
      GameBase.ptr.MapManager = new MapManager(campaign);
    }

    void InitMap()
    {
      UpdateMapToLoad();
    }

    void LoadDBContent()
    {
    }

    public override void LoadContent()
    {
      base.LoadContent();

      LoadDBContent();

      GameBase.ptr.MapManager.LoadContent();

      // The player is initialised before the map is resolved.
      GameBase.ptr.MapManager.InitPlayer();
      InitMap();

      hudBackground = GameBase.ptr.TextureManager.Get("textures/Debug/gradient");
      hudRectangle = Temp.Rectangle(Resolution.SafeAreaXOffset, Resolution.SafeAreaYOffset, Resolution.SafeAreaXOffset + 150, Resolution.SafeAreaYOffset + 50);
    }

    public override void UnloadContent()
    {
      base.UnloadContent();

      contentManager.Unload();
    }

    void UpdateMapToLoad()
    {
      // An empty name means nothing is pending; it is cleared at the end so each request is
      // handled once.
      if (Map.mapToLoad != "")
      {
        // Reloading is skipped when the requested map is already current.
        if (GameBase.ptr.MapManager.CurrentMap == null || (Map.mapToLoad != GameBase.ptr.MapManager.CurrentMap.Name))
        {
          if (!GameBase.ptr.MapManager.ContainsKey(Map.mapToLoad))
          {
            Map _map = null;
            // The new-map name creates a blank 20x20 map and sets state Empty, which Update treats
            // as no result.
            if (Map.mapToLoad == Map.NewMapFileName())
            {
              _map = new Map(Map.mapToLoad, 20, 20);
              GameBase.ptr.MapManager.state = MapManager.State.Empty;
            }
            else
              _map = contentManager.Load<Map>("maps/" + Map.mapToLoad);
            // Cached under its name so a later visit reuses it.
            GameBase.ptr.MapManager.Add(Map.mapToLoad, _map);
          }
          GameBase.ptr.MapManager.OnSetMap(Map.mapToLoad);
        }
        Map.mapToLoad = "";
      }
    }

    public void OnBattleFinished(object sender, EventArgs args)
    {
      // Flags the return for the campaign, leaves the map, collects garbage, then closes this
      // screen.
      campaign.returningFromMap = true;
      GameBase.ptr.MapManager.OnLeave();
      GC.Collect();
      GameBase.ptr.RemoveScreen(this);
    }

    public override void Update(GameTime gameTime)
    {
      base.Update(gameTime);
      GameBase.ptr.MapManager.Update(gameTime);
      UpdateMapToLoad();

      entityManager.Update(gameTime);

      // Acts only after the map leaves InProgress and before any finish message exists.
      if (GameBase.ptr.MapManager.state != MapManager.State.InProgress && (battleFinishedEntity == null))
      {
        if (MapManager.State.PlayerExited == GameBase.ptr.MapManager.state)
        {
          // Leaving the map marks the zone captured and adds 5 to both livesLost and
          // enemiesCaptured.
          campaign.variants.Get("capturedZone").Set(true);
          campaign.variants.Get(VariantCommonNames.livesLost).Add(5);
          campaign.variants.Get(VariantCommonNames.enemiesCaptured).Add(5);

          InitBattleFinishedMessage("Area captured");
        }
        else if (MapManager.State.PlayerDead == GameBase.ptr.MapManager.state)
        {
          // Game over
          InitBattleFinishedMessage("-= Dead =-");
        }
        else if (MapManager.State.Empty != GameBase.ptr.MapManager.state)
        {
          // Any other state except Empty counts as simply exiting.
          InitBattleFinishedMessage("Exited level");
        }
      }
    }

    void InitBattleFinishedMessage(string text)
    {
      battleFinishedEntity = EntityFactory.CreateText("battleFinishedEntity", FontType.Title, Temp.Vector2(Resolution.WidthHalf, Resolution.HeightHalf), text, Color.Black);
      battleFinishedEntity.HitPoints = 1; // the delayed event runs only while its owner is alive
      // After 3000 the entity fires EnterKeyDown once into OnBattleFinished; A and Enter raise the
      // same event, so either path ends the battle.
      battleFinishedEntity.AddDelayedEvent(3000, 1, Event.EnterKeyDown, EventArgs.Empty, OnBattleFinished);
      battleFinishedEntity.Add(new EventOnButtonPressComponent(battleFinishedEntity, Buttons.A, Event.EnterKeyDown));
      battleFinishedEntity.Add(new EventOnKeyPressComponent(battleFinishedEntity, Keys.Enter, Event.EnterKeyDown));
      battleFinishedEntity.UiState = UiState.TextCentered;
      entityManager.Add(battleFinishedEntity);
    }

    public override bool HandleInput(InputState input)
    {
      // Input goes first to the base screen, then Back, then the map, then screen entities; the
      // first to consume it wins.
      if (base.HandleInput(input))
        return true;

      if (input.IsSelectBack())
      {
        // Opens the options screen on top, passing this screen's type.
        GameBase.ptr.AddScreen(new DwOptionsScreen(Type(), null));
        return true;
      }

      if (GameBase.ptr.MapManager.HandleInput(input))
        return true;

      if (entityManager.HandleInput(input))
        return true;

      return false;
    }

    void InitHudWeapon()
    {
      // The previous icon is marked for deletion before its replacement is added.
      if (entityHUDWeapon != null)
        entityHUDWeapon.State.deleteMe(true);
      entityHUDWeapon = EntityFactory.CreateSprite("hud_weapon", spriteSheet, currentWeaponVariantContainer.GetString("hudTexture"), Temp.Vector2(Resolution.SafeAreaXOffset + 60, Resolution.SafeAreaYOffset + 20), 0);
      entityManager.Add(entityHUDWeapon);
    }

    void DrawHUD(SpriteBatch spriteBatch)
    {
      // The HUD is drawn only while the player is alive.
      if (GameBase.ptr.MapManager.Player.isAlive())
      {
        Color col = Color.White * 0.25f;
        spriteBatch.Draw(hudBackground, hudRectangle, col);
        spriteBatch.DrawString(GameBase.ptr.FontManager.Get(FontType.Title), "HitPoints: " + GameBase.ptr.MapManager.Player.HitPoints.ToString() + " / " + GameBase.ptr.MapManager.Player.VariantsDB.GetInt("hitPointsMax"), Temp.Vector2(Resolution.SafeAreaXOffset + 10, Resolution.SafeAreaYOffset + 10), Color.Black);

        if (GameBase.ptr.MapManager.Player.HasWeapon())
        {
          // Picking up a different weapon gives a new container reference and triggers a new icon.
          if (currentWeaponVariantContainer != GameBase.ptr.MapManager.Player.CurrentWeaponVariantContainer())
          {
            currentWeaponVariantContainer = GameBase.ptr.MapManager.Player.CurrentWeaponVariantContainer();
            InitHudWeapon();
          }
        }
      }
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
      base.Draw(spriteBatch);
      GameBase.ptr.MapManager.Draw(spriteBatch);
      entityManager.Draw(spriteBatch);
      DrawHUD(spriteBatch);
    }

    public override ScreenType Type()
    {
      return ScreenType.ChristmasCarnageOptions;
    }
  }
}
