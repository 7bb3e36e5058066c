/*
 * Runs a weapon shop over the campaign's shared variant store. Buyable items are gathered once
 * from the variant database and shown one at a time, and left/right input cycles through them. A
 * seven-button menu calls buy, sell, ammo and four upgrade handlers. Each handler writes money,
 * ownership or upgrade counts into campaign.variants and then recomputes which buttons are active.
 * The constructor's order matters because UpdateSelectedItem needs the money text, the item list
 * and the menu to exist already. All panel, text and picture entities share one EntityManager for
 * update, draw and input.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Design;

using _Core;

namespace _Game
{
  class CampaignShopScreen : GameScreen
  {
    ContentManager contentManager;
    /// <summary>
    /// Holds every persistent change the shop makes: money, the "purchased_" flags, upgrade counts,
    /// plus the global "upgrade_cost" and "max_upgrades" values.
    /// </summary>
    Campaign campaign;

    EntityManager entityManager = new EntityManager();

    /// <summary>
    /// Filled once in the constructor and cleared in UnloadContent; shopItemIndex indexes straight
    /// into it.
    /// </summary>
    List<VariantContainer> shopItems = new List<VariantContainer>();

    Entity entityItemBackground;

    Entity entityItemTitle;
    Entity entityItemDescription;
    /// <summary>
    /// Replaced each time the selection changes; the previous sprite is flagged for deletion first.
    /// </summary>
    Entity entityItemTexture;

    Entity entityMoney;

    /// <summary>
    /// Starts at 0, so the first buyable item found is shown first, and HandleInput keeps it in the
    /// range 0 to Count-1.
    /// </summary>
    int shopItemIndex;

    UIMenu menu;

    /// <summary>
    /// Values mirror the order in which InitMenu adds buttons, which is the index later passed to
    /// menu.Get.
    /// </summary>
    enum ActionButtons : int
    {
      BuyWeapon = 0,
      SellWeapon = 1,
      BuyAmmo = 2,
      UpgradeDamage = 3,
      UpgradeAmmo_Capacity = 4,
      UpgradeRate_Of_Fire = 5,
      UpgradeReload_Time = 6,
    }

    public CampaignShopScreen( Campaign _campaign ) : base()
    {
      campaign = _campaign;

      // A private content manager on the game's root directory, unloaded in UnloadContent.
      contentManager = new ContentManager( GameBase.ptr.Services, GameBase.ptr.Content.RootDirectory );

      InitEntityItemBackground();
      InitEntityItemText();
      InitShopItems();

      InitEntityMoney();
      // Filled right away so the "<empty>" placeholder text is never drawn.
      UpdateEntityMoney();

      InitMenu();

      // Must run after InitMenu, since it sets button states and reads button 0.
      UpdateSelectedItem();
    }

    VariantContainer GetCurrentItem()
    {
      return shopItems[ shopItemIndex ];
    }

    void InitShopItems()
    {
      VariantDB variantDB = GameBase.ptr.Database.Get( VariantDB.key ) as VariantDB;
      // The enumeration order of the database decides the order items appear in the shop.
      foreach ( KeyValuePair<string, VariantContainer> v in variantDB )
      {
        VariantContainer item = variantDB.Get( v.Key );

        // Only containers whose "can_be_bought_at_shop" flag is true are offered.
        if ( item.GetBool( "can_be_bought_at_shop" ) )
        {
          shopItems.Add( item );
        }
      }
    }

    void InitEntityMoney()
    {
      // Placed at 70% of screen width and 20% of height; for 1280x720 that is (896, 144).
      entityMoney = EntityFactory.CreateText( "ui_money", FontType.DEFAULT, Temp.Vector2( Resolution.Width * 0.7f, Resolution.Height * 0.2f ), "<empty>", Color.Black, Vector2.Zero, TextProperties.NONE );
      entityManager.Add( entityMoney );
    }


    void UpdateEntityMoney()
    {
      entityMoney.SetText( "Money : " + ( campaign.variants.GetInt( VariantCommonNames.MONEY ) ).ToString() );
    }

    void InitEntityItemBackground()
    {
      float factor = 0.8f;
      // The panel covers 80% of each axis and is centred; for 1280x720 it is 1024x576 at (128,
      // 72).
      float w = Resolution.Width * factor;
      float h = Resolution.Height * factor;

      Texture2D texture = TextureHelper.CreateTexture( GameBase.ptr.GraphicsDevice, (int)w, (int)h, Color.White );
      entityItemBackground = EntityFactory.CreateSprite( "ui_panel", texture, Temp.Vector2( (Resolution.Width - w) * 0.5f, (Resolution.Height - h) * 0.5f ), Vector2.Zero );
      entityManager.Add( entityItemBackground );
    }

    void InitEntityItemText()
    {
      // Title sits at 20%/20% of the screen and the description at 20%/70%, both left of the menu.
      entityItemTitle = EntityFactory.CreateText( "ui_item_title", FontType.DEFAULT, Temp.Vector2( Resolution.Width * 0.2f, Resolution.Height * 0.2f ), "<empty>", Color.Black );
      entityManager.Add( entityItemTitle );

      entityItemDescription = EntityFactory.CreateText( "ui_item_description", FontType.DEFAULT, Temp.Vector2( Resolution.Width * 0.2f, Resolution.Height * 0.7f ), "<empty>", Color.Black );
      entityManager.Add( entityItemDescription );
    }

    Vector2 GetEntityItemButtonPosition( int i )
    {
      return Temp.Vector2( Resolution.Width * 0.5f, Resolution.Height * 0.2f + i * Resolution.Height * 0.075f );
    }
    void InitMenu()
    {
      // The menu is offset from the safe-area corner, and all seven buttons share one 275x30 white
      // texture.
      menu = new UIMenu( true, TextProperties.HORIZONTAL, Temp.Vector2( Resolution.SafeAreaXOffset + 600, Resolution.SafeAreaYOffset + 150 ) );

      Texture2D texture = TextureHelper.CreateTexture( GameBase.ptr.GraphicsDevice, 275, 30, Color.White );
      FontType fontType = FontType.DEFAULT;

      menu.Add( "Buy", new EventHandler( OnBuyItemEvent ), texture, fontType );
      menu.Add( "Sell", new EventHandler( OnSellItemEvent ), texture, fontType );
      menu.Add( "Buy Ammo clip", new EventHandler( OnBuyAmmoEvent ), texture, fontType );
      // The "<>" labels are placeholders that UpdateMenuButtons overwrites with upgrade counts
      // such as "(1/3)".
      menu.Add( "<>", new EventHandler( OnUpgradeDamageEvent ), texture, fontType );
      menu.Add( "<>", new EventHandler( OnUpgradeAmmoCapacityEvent ), texture, fontType );
      menu.Add( "<>", new EventHandler( OnUpgradeRateOfFireEvent ), texture, fontType );
      menu.Add( "<>", new EventHandler( OnUpgradeReloadTimeEvent ), texture, fontType );

      menu.Initialise();
    }

    void UpdateSelectedItem()
    {
      // Buttons are refreshed first so the alpha test below sees the new state of the Buy button.
      UpdateMenuButtons();

      VariantContainer item = GetCurrentItem();
      entityItemTitle.SetText( item.GetString( VariantCommonNames.NAME ) );
      entityItemDescription.SetText( item.GetString( VariantCommonNames.DESCRIPTION ) );

      // Null only on the first call; afterwards the old picture is flagged for deletion instead of
      // being removed directly.
      if ( null != entityItemTexture )
      {
        entityItemTexture.State.deleteMe( true );
      }

      SpriteSheetDB spriteSheetDB = GameBase.ptr.Database.Get( SpriteSheetDB.key ) as SpriteSheetDB;
      SpriteSheet spriteSheet = spriteSheetDB.Get( "default" );
      // The picture comes from the "default" sprite sheet, using the item's "shop_texture_name",
      // and is drawn at 25%/25% of the screen and scaled 5x.
      entityItemTexture = EntityFactory.CreateSprite( "ui_item_picture", spriteSheet, item.GetString( "shop_texture_name" ), Temp.Vector2( Resolution.Width * 0.25f, Resolution.Height * 0.25f ), 0 );
      entityManager.Add( entityItemTexture );
      entityItemTexture.Scale = 5;
      // Full opacity when Buy is hidden (item owned or unaffordable), half opacity when it can be
      // bought.
      entityItemTexture.Alpha = UiState.HIDDEN == menu.Get( 0 ).UiState ? 1 : 0.5f;

      menu.Initialise();
    }

    void UpdateMenuButtons()
    {
      VariantContainer currentItem = GetCurrentItem();

      int money = campaign.variants.GetInt( VariantCommonNames.MONEY );
      // Ownership is stored per item under "purchased_" plus the item's KEY string.
      bool itemOwned = campaign.variants.GetBool( "purchased_" + currentItem.GetString( VariantCommonNames.KEY ) );

      // Buy needs the item unowned and money at least "moneyToBuy"; with money 100 and a price of
      // 150 it is hidden. Sell shows whenever the item is owned, and ammo needs ownership plus
      // money for "moneyToBuyAmmoClip".
      bool canBuy = !itemOwned && ( money >= currentItem.GetInt( "moneyToBuy" ) );
      bool canBuyAmmo = itemOwned && ( money >= currentItem.GetInt( "moneyToBuyAmmoClip" ) );

      menu.Get( 0 ).UiState = canBuy ? UiState.ACTIVE : UiState.HIDDEN;
      menu.Get( 1 ).UiState = itemOwned ? UiState.ACTIVE : UiState.HIDDEN;
      menu.Get( 2 ).UiState = canBuyAmmo ? UiState.ACTIVE : UiState.HIDDEN;

      // An upgrade button is active only if the item is owned, money covers the global
      // "upgrade_cost", and this weapon's count for that upgrade is below "max_upgrades"; with
      // count 3 and max 3 it hides and reads "(3/3)".
      bool canUpgrade = itemOwned && ( money >= campaign.variants.GetInt( "upgrade_cost" ) );

      canUpgrade = canUpgrade && campaign.variants.GetInt( Campaign.UpgradeVariantKey( WeaponUpgrade.Damage, currentItem.GetString( VariantCommonNames.KEY ) ) ) < campaign.variants.GetInt( "max_upgrades" );
      menu.Get( 3 ).UiState = canUpgrade ? UiState.ACTIVE : UiState.HIDDEN;
      menu.Get( 3 ).SetText( "Upgrade : damage : (" + campaign.variants.GetInt( Campaign.UpgradeVariantKey( WeaponUpgrade.Damage, GetCurrentItem().GetString( VariantCommonNames.KEY ) ) ) + "/" + campaign.variants.GetInt( "max_upgrades" ) + ")" );

      // canUpgrade is rebuilt from scratch for each of the four upgrades so one result never leaks
      // into the next.
      canUpgrade = itemOwned && ( money >= campaign.variants.GetInt( "upgrade_cost" ) );
      canUpgrade = canUpgrade && campaign.variants.GetInt( Campaign.UpgradeVariantKey( WeaponUpgrade.Ammo_Capacity, currentItem.GetString( VariantCommonNames.KEY ) ) ) < campaign.variants.GetInt( "max_upgrades" );
      menu.Get( 4 ).UiState = canUpgrade ? UiState.ACTIVE : UiState.HIDDEN;
      menu.Get( 4 ).SetText( "Upgrade : Ammo capacity : (" + campaign.variants.GetInt( Campaign.UpgradeVariantKey( WeaponUpgrade.Ammo_Capacity, GetCurrentItem().GetString( VariantCommonNames.KEY ) ) ) + "/" + campaign.variants.GetInt( "max_upgrades" ) + ")" );

      canUpgrade = itemOwned && ( money >= campaign.variants.GetInt( "upgrade_cost" ) );
      canUpgrade = canUpgrade && campaign.variants.GetInt( Campaign.UpgradeVariantKey( WeaponUpgrade.Rate_Of_Fire, currentItem.GetString( VariantCommonNames.KEY ) ) ) < campaign.variants.GetInt( "max_upgrades" );
      menu.Get( 5 ).UiState = canUpgrade ? UiState.ACTIVE : UiState.HIDDEN;
      menu.Get( 5 ).SetText( "Upgrade : Rate of fire : (" + campaign.variants.GetInt( Campaign.UpgradeVariantKey( WeaponUpgrade.Rate_Of_Fire, GetCurrentItem().GetString( VariantCommonNames.KEY ) ) ) + "/" + campaign.variants.GetInt( "max_upgrades" ) + ")"  );

      canUpgrade = itemOwned && ( money >= campaign.variants.GetInt( "upgrade_cost" ) );
      canUpgrade = canUpgrade && campaign.variants.GetInt( Campaign.UpgradeVariantKey( WeaponUpgrade.Reload_Time, currentItem.GetString( VariantCommonNames.KEY ) ) ) < campaign.variants.GetInt( "max_upgrades" );
      menu.Get( 6 ).UiState = canUpgrade ? UiState.ACTIVE : UiState.HIDDEN;
      menu.Get( 6 ).SetText( "Upgrade : Reload time: (" + campaign.variants.GetInt( Campaign.UpgradeVariantKey( WeaponUpgrade.Reload_Time, GetCurrentItem().GetString( VariantCommonNames.KEY ) ) ) + "/" + campaign.variants.GetInt( "max_upgrades" ) + ")" );
    }

    /// <summary>
    /// change is signed: negative to spend, positive to earn. The label and buttons are refreshed
    /// so the new balance takes effect at once.
    /// </summary>
    void UpdateMoney( int change )
    {
      campaign.variants.Get( VariantCommonNames.MONEY ).Add( change );
      UpdateEntityMoney();
      UpdateMenuButtons();
    }

    public void OnBuyItemEvent( object sender, EventArgs args )
    {
      // No cost check happens here; UpdateMenuButtons only activates Buy when money covers
      // "moneyToBuy".
      UpdateMoney( -GetCurrentItem().GetInt( "moneyToBuy" ) );
      campaign.variants.Get( "purchased_" + GetCurrentItem().GetString( VariantCommonNames.KEY ) ).Set( true );
      UpdateMenuButtons();
      // Re-initialises the menu because ownership flips which buttons are active.
      menu.Initialise();
    }

    public void OnSellItemEvent( object sender, EventArgs args )
    {
      // Credits "moneyToSell" and clears ownership; this weapon's upgrade counts are left as they
      // are.
      UpdateMoney( GetCurrentItem().GetInt( "moneyToSell" ) );
      campaign.variants.Get( "purchased_" + GetCurrentItem().GetString( VariantCommonNames.KEY ) ).Set( false );
      UpdateMenuButtons();
      menu.Initialise();
    }

    public void OnBuyAmmoEvent( object sender, EventArgs args )
    {
      UpdateMoney( -GetCurrentItem().GetInt( "moneyToBuyAmmoClip" ) );
      // Adds the item's current Ammo_Capacity value to "inventory_" plus its "ammo_key"; with a
      // capacity of 30 the inventory grows by 30.
      campaign.variants.Get( "inventory_" + GetCurrentItem().GetString( "ammo_key" ) ).Add( GetCurrentItem().GetInt( WeaponUpgrade.Ammo_Capacity.ToString() ) );
      UpdateMenuButtons();
    }

    public void OnUpgradeDamageEvent( object sender, EventArgs args )
    {
      // Upgrade base damage done by weapon
      Variant upgradeLevel = campaign.variants.Get( Campaign.UpgradeVariantKey( WeaponUpgrade.Damage, GetCurrentItem().GetString( VariantCommonNames.KEY ) ) );
      // The level is bumped before charging, so the button refresh inside UpdateMoney already sees
      // the new count when comparing against "max_upgrades".
      upgradeLevel.Add( 1 );

      UpdateMoney( -campaign.variants.GetInt( "upgrade_cost" ) );

      // The stat is changed on the item's own container, not in campaign.variants, by an amount
      // campaign.UpgradeValueToAdd derives from its current value.
      GetCurrentItem().Get( WeaponUpgrade.Damage.ToString() ).Add( campaign.UpgradeValueToAdd( GetCurrentItem().GetInt( WeaponUpgrade.Damage.ToString() ) ) );

      UpdateMenuButtons();
      
    }

    public void OnUpgradeAmmoCapacityEvent( object sender, EventArgs args )
    {
      // Upgrade base ammo capacity.
      Variant upgradeLevel = campaign.variants.Get( Campaign.UpgradeVariantKey( WeaponUpgrade.Ammo_Capacity, GetCurrentItem().GetString( VariantCommonNames.KEY ) ) );
      upgradeLevel.Add( 1 );

      UpdateMoney( -campaign.variants.GetInt( "upgrade_cost" ) );

      GetCurrentItem().Get( WeaponUpgrade.Ammo_Capacity.ToString() ).Add( campaign.UpgradeValueToAdd( GetCurrentItem().GetInt( WeaponUpgrade.Ammo_Capacity.ToString() ) ) );

      UpdateMenuButtons();
    }

    public void OnUpgradeRateOfFireEvent( object sender, EventArgs args )
    {
      // Upgrade rate of fire
      Variant upgradeLevel = campaign.variants.Get( Campaign.UpgradeVariantKey( WeaponUpgrade.Rate_Of_Fire, GetCurrentItem().GetString( VariantCommonNames.KEY ) ) );
      upgradeLevel.Add( 1 );

      UpdateMoney( -campaign.variants.GetInt( "upgrade_cost" ) );

      // Rate_Of_Fire is subtracted rather than added, so a smaller value counts as the upgrade.
      GetCurrentItem().Get( WeaponUpgrade.Rate_Of_Fire.ToString() ).Subtract( campaign.UpgradeValueToAdd( GetCurrentItem().GetInt( WeaponUpgrade.Rate_Of_Fire.ToString() ) ) );

      UpdateMenuButtons();
    }

    public void OnUpgradeReloadTimeEvent( object sender, EventArgs args )
    {
      // Upgrade reload time
      Variant upgradeLevel = campaign.variants.Get( Campaign.UpgradeVariantKey( WeaponUpgrade.Reload_Time, GetCurrentItem().GetString( VariantCommonNames.KEY ) ) );
      upgradeLevel.Add( 1 );

      UpdateMoney( -campaign.variants.GetInt( "upgrade_cost" ) );

      // Reload_Time is also subtracted, so an upgrade shortens the stored value.
      GetCurrentItem().Get( WeaponUpgrade.Reload_Time.ToString() ).Subtract( campaign.UpgradeValueToAdd( GetCurrentItem().GetInt( WeaponUpgrade.Reload_Time.ToString() ) ) );

      UpdateMenuButtons();
    }

    public override void LoadContent()
    {
      base.LoadContent();
    }

    public override void UnloadContent()
    {
      base.UnloadContent();

      // Releases anything loaded through the private content manager, then empties the item list.
      contentManager.Unload();

      shopItems.Clear();
    }

    public override void Update( GameTime gameTime )
    {
      base.Update( gameTime );

      entityManager.Update( gameTime );
      menu.Update( gameTime );
    }

    public override void Draw( SpriteBatch spriteBatch )
    {
      base.Draw( spriteBatch );

      // The menu is drawn after the entities so its buttons appear over the white panel.
      entityManager.Draw( spriteBatch );

      menu.Draw( spriteBatch );
    }

    public override bool HandleInput( InputState input )
    {
      // Base screen, entities and menu each get first refusal; item browsing and closing only
      // react to input none of them consumed.
      if ( base.HandleInput( input ) )
      {
        return true;
      }

      if ( entityManager.HandleInput( input ) )
      {
        return true;
      }

      if ( menu.HandleInput( input ) )
      {
        return true;
      }

      if ( input.IsLeft() )
      {
        --shopItemIndex;
        // Wraps left past the first item: with 4 items, index 0 becomes 3.
        if ( -1 == shopItemIndex )
        {
          shopItemIndex = shopItems.Count - 1;
        }

        UpdateSelectedItem();

        return true;
      }

      if ( input.IsRight() )
      {
        ++shopItemIndex;
        // Wraps right past the last item: with 4 items, index 3 becomes 0.
        if ( shopItems.Count == shopItemIndex )
        {
          shopItemIndex = 0;
        }

        UpdateSelectedItem();

        return true;
      }

      // Escape or B closes the shop by removing this screen.
      if ( input.IsSelectEscape() ||
        input.IsSelectB() )
      {
        GameBase.ptr.RemoveScreen( this );
        return true;
      }

      return false;
    }

    public override ScreenType Type()
    {
      return ScreenType.SHOP;
    }
  }
}
