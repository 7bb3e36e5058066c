/*
 * Shows a translucent options popup over the game with a vertical menu. The constructor fades in a
 * full-screen overlay, then builds the menu. The sound, music and voice entries flip the shared
 * AudioManager setting and relabel themselves. The other entries close the popup, either opening
 * the purchase screen or setting the game's exitGame flag first. Update and Draw run the overlay's
 * entity manager before the menu, so the menu is drawn on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

using _Core;
using Microsoft.Xna.Framework.Input;

namespace _Game
{
  internal class ChristmasCarnageOptions : GameScreen
  {
    /// <summary>
    /// Built once in InitMenu; each entry calls back into one of the handlers below.
    /// </summary>
    UIMenu menu;
    ChristmasCarnageGame game;

    /// <summary>
    /// Entities returned by menu.Add are kept so the toggle handlers can rewrite their labels in
    /// place.
    /// </summary>
    Entity entitySoundEffects;
    Entity entityMusic;
    /// <summary>
    /// Stays null when voice is unavailable, because the entry that calls entityVoiceSelected is
    /// then never added.
    /// </summary>
    Entity entityVoice;

    readonly PlayerIndex playerIndex;

    /// <summary>
    /// Every menu entry uses this font.
    /// </summary>
    FontType font = FontType.Medium;

    EntityManager entityManager = new EntityManager();

    public ChristmasCarnageOptions(ChristmasCarnageGame _game, PlayerIndex _playerIndex)
    {
      game = _game;

      playerIndex = _playerIndex;

      // Full-screen white texture at 80% opacity that dims the screen beneath the popup.
      Texture2D texture = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height, Color.White * 0.8f);
      Entity entityBackground = EntityFactory.CreateSprite("background_overlay", texture);
      entityBackground.FadeIn(250);
      entityManager.Add(entityBackground);

      InitMenu();
    }
    void InitMenu()
    {

      // Menu is centred horizontally and anchored 170 pixels below the top of the safe area.
      menu = new UIMenu(true, TextProperties.BorderedText, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 170), playerIndex);

      Texture2D texture = GameBase.ptr.TextureManager.Get("textures/ui/menu_bar");
      menu.Add("Resume game", ResumeMenuEntrySelected, texture, font);

      // The Purchase entry appears only when the active player can buy the game; the handler
      // checks again when the entry is selected.
      if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
        menu.Add("Purchase", PurchaseMenuEntrySelected, texture, font);

      // Labels are built from the current settings, so an entry whose setting is already on starts
      // as "Turn off".
      entitySoundEffects = menu.Add(GetSoundEffectsString(), entitySoundEffectsSelected, texture, font);
      entityMusic = menu.Add(GetMusicString(), entityMusicSelected, texture, font);

      if (GameBase.ptr.AudioManager.VoiceAvailable)
      {
        entityVoice = menu.Add(GetVoiceString(), entityVoiceSelected, texture, font);
      }

      menu.Add("Exit to main menu", ExitMenuEntrySelected, texture, font);
      // Called after every Add, so all entries exist when the menu initialises.
      menu.Initialise();
    }
    public override void LoadContent()
    {
      base.LoadContent();
    }

    /// <summary>
    /// The label names the action a press will take, not the current state: with effects enabled it
    /// reads "Sound Effects: Turn off".
    /// </summary>
    string GetSoundEffectsString() { return "Sound Effects: " + ((GameBase.ptr.AudioManager.SoundEffectsEnabled) ? "Turn off" : "Turn on"); }
    string GetMusicString() { return "Music: " + ((GameBase.ptr.AudioManager.MusicEnabled) ? "Turn off" : "Turn on"); }
    string GetVoiceString() { return "Voice: " + ((GameBase.ptr.AudioManager.VoiceEnabled) ? "Turn off" : "Turn on"); }

    void entitySoundEffectsSelected(object sender, EventArgs e)
    {
      // Flip first, then relabel, because the label is computed from the new value.
      GameBase.ptr.AudioManager.SoundEffectsEnabled = !GameBase.ptr.AudioManager.SoundEffectsEnabled;
      entitySoundEffects.SetText(GetSoundEffectsString());
    }

    void entityMusicSelected(object sender, EventArgs e)
    {
      GameBase.ptr.AudioManager.MusicEnabled = !GameBase.ptr.AudioManager.MusicEnabled;
      entityMusic.SetText(GetMusicString());
    }

    void entityVoiceSelected(object sender, EventArgs e)
    {
      GameBase.ptr.AudioManager.VoiceEnabled = !GameBase.ptr.AudioManager.VoiceEnabled;
      entityVoice.SetText(GetVoiceString());
    }

    void ResumeMenuEntrySelected(object sender, EventArgs e)
    {
      GameBase.ptr.RemoveScreen(this);
    }

    void PurchaseMenuEntrySelected(object sender, EventArgs e)
    {
      if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
      {
        Purchase.ShowPurchaseScreen(GameBase.ptr.InputState.ActivePlayerIndex());
        GameBase.ptr.RemoveScreen(this);
      }
    }

    void ExitMenuEntrySelected(object sender, EventArgs e)
    {
      // Only records the request on the game object; this screen itself just closes.
      game.exitGame = true;
      GameBase.ptr.RemoveScreen(this);
  }
    override public void Update(GameTime gameTime)
    {
      base.Update(gameTime);
      entityManager.Update(gameTime);

      menu.Update(gameTime);
    }
    override public void Draw(SpriteBatch spriteBatch)
    {
      base.Draw(spriteBatch);

      entityManager.Draw(spriteBatch);
      menu.Draw(spriteBatch);
    }

    override public bool HandleInput(InputState input)
    {
      // B on any controller or Back closes the popup, and the same input is still passed to the
      // menu afterwards.
      if (input.IsNewButtonPressAllowAnyController(Buttons.B) ||
          input.IsNewButtonPress(Buttons.Back))
      {
        GameBase.ptr.RemoveScreen(this);
      }
      return menu.HandleInput(input);
    }

    public override void OnExit()
    {
      base.OnExit();
    }

    public override void OnEnter()
    {
      GameBase.ptr.Resolution.SetBackgroundColor(Color.Blue);
      base.OnEnter();
    }

    public override ScreenType Type()
    {
      return ScreenType.DwOptions;
    }

    /// <summary>
    /// Reports itself to the screen manager as a popup layered over other screens.
    /// </summary>
    public override bool IsPopup()
    {
      return true;
    }

  }
}
