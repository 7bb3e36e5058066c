/*
 * Runs a turn-based land battle as a popup screen over the main game screen, reading and changing
 * that screen's battle, combatant, crew and gold data. The constructor picks the battle and both
 * combatants, shows the intro text and calls AdvanceTurn. AdvanceTurn reads the shared
 * battleOutcome, the crew count and the enemy strength to show a loss, a win or the next set of
 * choices. Each choice handler works out casualties in UpdateCasualties, rewrites the narration
 * held in the text field, then calls AdvanceTurn again, so every round ends by rebuilding the text
 * and the buttons. When BackToGame removes the screen, the result is left in
 * gameScreen.battleOutcome.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    class PirateAdventureGameScreenBattleLand : GameScreen
    {
        /// <summary>
        /// Owner of the battle list, combatant table, player stats and outcome field that this
        /// screen reads and writes.
        /// </summary>
        PirateAdventureGameScreen gameScreen;
        EntityManager entityManager = new EntityManager();
        EntityManager entityManagerChoices = new EntityManager(); // NOTE: The Buttons entities must reside in their own manager! The only reason is that they must override the HandleInput function.
        EntityManager entityManagerText = new EntityManager();
        private Color ColorText = Color.Black;
        const int textFadeTime = 200;
        /// <summary>
        /// Narration for the current round: handlers replace it, and AdvanceTurn may append outcome
        /// sentences before passing it to AddText.
        /// </summary>
        String text = String.Empty;
        /// <summary>
        /// Counts AdvanceTurn calls; 0 means the first set of choices, which offers Charge or Sneak
        /// attack and Withdraw, while later rounds offer Retreat instead.
        /// </summary>
        int turn;
        SpriteSheet spriteSheetDefault;
        Battle battle;
        /// <summary>
        /// True when the stored strength no longer equals its default, which makes the first round
        /// offer Charge rather than Sneak attack.
        /// </summary>
        bool haveFoughtBefore;
        Combatant combatantPlayer;
        Combatant combatantEnemy;
        /// <summary>
        /// Kept in entityManager rather than entityManagerText, so RemoveText never fades it out
        /// between rounds.
        /// </summary>
        Entity entityTheirStrength;
        /// <summary>
        /// Declared as float but always set to whole numbers, because UpdateCasualties truncates
        /// with (int); UpdateText reads both to pick its sentences.
        /// </summary>
        float ourCasualties;
        float theirCasualties;

        internal PirateAdventureGameScreenBattleLand(PirateAdventureGameScreen _gameScreen)
            : base()
        {
            gameScreen = _gameScreen;
            // The battle is indexed by the numeric value of the battleEnemy enum; player data is
            // always entry 0 of combatantDB, and the enemy entry is chosen by battle.type.
            battle = gameScreen.battles[(int)gameScreen.battleEnemy];
            haveFoughtBefore = (battle.strength != battle.defaultStrength);
            combatantPlayer = gameScreen.combatantDB[0];
            combatantEnemy = gameScreen.combatantDB[(int)battle.type];
            spriteSheetDefault = ((GameBase.ptr.Database.Get(SpriteSheetDB.key)) as SpriteSheetDB).Get("default");
            Entity temp = null;

            temp = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get("textures/backgrounds/land_battle"));
            temp.FadeIn(250);
            entityManager.Add(temp);

            text = battle.introText;
            // This intro entity is faded out almost at once by the AddText inside the AdvanceTurn
            // call below, which shows the same text again, wrapped and centred.
            temp = EntityFactory.CreateText("temp", FontType.Courier_20, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 20), text, ColorText);
            entityManagerText.Add(temp);

            entityTheirStrength = EntityFactory.CreateText("entityTheirStrength", FontType.Courier_20, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset + 20), "0", ColorText);
            entityTheirStrength.FadeIn(textFadeTime);
            entityManager.Add(entityTheirStrength);

            // Max acts as "no result yet": AdvanceTurn only tests for Loss, and only sets Loss or
            // Win.
            gameScreen.battleOutcome = BattleOutcome.Max;

            AdvanceTurn();
        }
        /// <summary>
        /// Fades out every narration entity and drops all choice buttons after detaching their
        /// handlers; when no narration is shown, the buttons are left untouched.
        /// </summary>
        private void RemoveText()
        {
            if (entityManagerText.Count > 0)
            {
                foreach (var e in entityManagerText)
                {
                    e.FadeAndDie(textFadeTime);
                }
                foreach (var e in entityManagerChoices)
                {
                    e.RemoveEventHandler();
                }
                entityManagerChoices.Clear();
            }
        }
        /// <summary>
        /// Drops the choice buttons even when RemoveText skipped them because entityManagerText was
        /// empty.
        /// </summary>
        private void RemoveChoices()
        {
            if (entityManagerChoices.Count > 0)
            {
                foreach (var e in entityManagerChoices)
                {
                    e.RemoveEventHandler();
                }
                entityManagerChoices.Clear();
            }
        }
        /// <summary>
        /// Replaces the narration and clears every choice, so callers must add the new buttons
        /// after calling it.
        /// </summary>
        private void AddText(String text)
        {
            RemoveText();
            RemoveChoices();
            // The text is wrapped with a limit of 55 and then drawn centre-aligned at y = 300.
            text = StringHelper.Wrap(text, 55);
            Vector2 pos = new Vector2(Resolution.WidthHalf, 300);
            Entity temp = EntityFactory.CreateText("text", FontType.Tangles_20, pos, text, ColorText, Vector2.Zero, TextProperties.CenterAligned);
            temp.FadeIn(100);
            entityManagerText.Add(temp);
        }
        /// <summary>
        /// Plays the sound named in the EventArgs&lt;String&gt; payload, but only when no other
        /// sound is playing, so repeated taps do not stack sounds.
        /// </summary>
        public void PlayASound(System.Object sender, System.EventArgs args)
        {
            EventArgs<String> text = args as EventArgs<String>;
            if (false == GameBase.ptr.AudioManager.IsPlayingAnySound())
            {
                GameBase.ptr.AudioManager.PlaySound(text.Val);
            }
        }
        /// <summary>
        /// Builds the button through the overload below, then attaches PlayASound to its OnTap
        /// event with the sound name as the argument.
        /// </summary>
        private Entity AddChoice(String text, Buttons button, EventHandler eventHandler, String sound)
        {
            Entity ret = AddChoice(text, button, eventHandler);
            EventArgs<String> text2 = new EventArgs<String>(sound);
            ret.AddEvent(Event.OnTap, this.PlayASound, text2);
            return ret;
        }
        /// <summary>
        /// Maps each face button to an arrow key and a screen spot, then registers the button in
        /// entityManagerChoices, the only manager that receives input.
        /// </summary>
        private Entity AddChoice(String text, Buttons button, EventHandler eventHandler)
        {
            Keys key = Keys.A;
            Entity ret = null;
            // With a height of 720 and a SafeAreaYOffset of 36, YOffset is 720 - 86 = 634. A then
            // sits at 634, X and B at 584, and Y at 534.
            int YOffset = (Resolution.Height - (Resolution.SafeAreaYOffset + 50));
            Vector2 pos = Vector2.Zero;
            // For any other button, key stays Keys.A and pos stays at (0,0).
            switch (button)
            {
                case Buttons.A:
                    key = Keys.Down;
                    pos.X = Resolution.WidthHalf - 100;
                    pos.Y = YOffset;
                    break;
                case Buttons.Y:
                    key = Keys.Up;
                    pos.X = Resolution.WidthHalf - 100;
                    pos.Y = YOffset - 100;
                    break;
                case Buttons.X:
                    key = Keys.Left;
                    pos.X = Resolution.SafeAreaXOffset + 75;
                    pos.Y = YOffset - 50;
                    break;
                case Buttons.B:
                    key = Keys.Right;
                    pos.X = Resolution.Width - Resolution.SafeAreaXOffset - 375;
                    pos.Y = YOffset - 50;
                    break;
            }
            // The leading spaces move the label to the right of the button's starting position.
            ret = EntityFactory.CreateUIButton("Choice", spriteSheetDefault, UIHelper.ButtonToTextureName(button), pos, "       " + text, button, key, eventHandler, true, ColorText, FontType.Courier_20, Temp.Vector2(0, -3));
            ret.UiState = UiState.ForceKeyboardNavigation;
            ret.FadeIn(textFadeTime);
            entityManagerChoices.Add(ret);
            return ret;
        }
        private void UpdateEntityStats()
        {
            entityTheirStrength.SetText("Enemy : " + battle.strength.ToString());
        }
        /// <summary>
        /// Decides the state after each round. The checks run in a fixed order: the outcome is
        /// already Loss, then the crew is at or below minCrewToFight, then the enemy strength is 0,
        /// and otherwise the next choices are offered. The turn counter advances on every path.
        /// </summary>
        private void AdvanceTurn()
        {
            UpdateEntityStats();
            // Withdraw and Retreat set Loss before calling here, so their narration is shown with
            // only a Continue button.
            if (BattleOutcome.Loss == gameScreen.battleOutcome)
            {
                AddText(text);
                AddChoice("Continue", Buttons.A, this.BackToGame);
            }
            else if (gameScreen.playerStats[(int)PlayerStatType.Crew] <= gameScreen.minCrewToFight)
            {
                // At turn 0 the screen has just opened, so the intro is replaced by a notice that
                // the crew is too small. On later turns the round's narration gets a flee sentence
                // appended instead.
                if (0 == turn)
                {
                    int index = GameBase.ptr.Rand.GetInt(3);
                    switch (index)
                    {
                        case 0:
                            // With a minCrewToFight of 5, this reads "at least 6", because the
                            // check above needs the crew to be strictly greater than the minimum.
                            text = "\n\nThere are enemies in this location. Unfortunately you will need at least " + (gameScreen.minCrewToFight + 1) + " crew to take part in this battle."; break;
                        case 2:
                            text = "\n\nThere are enemies in this location who you must defeat to get past. However you don't have enough crew to fight a battle. You need at least " + (gameScreen.minCrewToFight + 1) + " men."; break;
                        case 1:
                        default:
                            text = "\n\nWith only a crew of " + gameScreen.minCrewToFight + " you will need to hire more men to fight the enemies here!"; break;
                    }
                }
                else
                {
                    int index = GameBase.ptr.Rand.GetInt(3);
                    switch (index)
                    {
                        case 0:
                            text += " Surrounded by bodies of your dead comrades you have no choice but to flee the battle!"; break;
                        case 1:
                            text += " You have lost! You don't have enough crew to continue the battle, so you are forced to withdraw."; break;
                        case 2:
                        default:
                            text += " Too many of your crew have been lost, you have no choice but to retreat!"; break;
                    }
                }
                AddText(text);
                AddChoice("Retreat", Buttons.A, this.BackToGame);
                // Set after the buttons are built, so the Loss branch above only applies if
                // AdvanceTurn runs again.
                gameScreen.battleOutcome = BattleOutcome.Loss;
            }
            else if (battle.strength == 0)
            {
                // Reached only while the crew is above the limit, so a round that both wipes out
                // the enemy and leaves the crew at minCrewToFight ends as a loss.
                int index = GameBase.ptr.Rand.GetInt(3);
                switch (index)
                {
                    case 0:
                        text += " The last of your enemies fall to the ground, you have won this battle!"; break;
                    case 1:
                        text += " Your crew handled themselves superbly, the enemy has been slain!"; break;
                    case 2:
                    default:
                        text += " The enemy have all been killed. You are victorious!"; break;
                }
                if (combatantEnemy.goldReward)
                {
                    // The reward is drawn from the range configured on gameScreen and added to the
                    // player's gold before the text is shown.
                    int gold = GameBase.ptr.Rand.GetInt(gameScreen.battleGoldRewardMin, gameScreen.battleGoldRewardMax);
                    switch (GameBase.ptr.Rand.GetInt(3))
                    {
                        case 0:
                            text += " You are rewarded with " + gold + " gold from this battle."; break;
                        case 1:
                            text += " Your men gather " + gold + " gold from the defeated men."; break;
                        case 2:
                        default:
                            text += " You add " + gold + " to your hoard of gold from this victory."; break;
                    }
                    gameScreen.UpdatePlayerStats(PlayerStatType.Gold, gold);
                }
                AddText(text);
                AddChoice("Continue", Buttons.A, this.BackToGame);
                gameScreen.battleOutcome = BattleOutcome.Win;
            }
            else
            {
                // Every choice here runs a handler that ends by calling AdvanceTurn, which drives
                // the loop from round to round.
                AddText(text);
                AddChoice("Attack with melee weapons", Buttons.X, this.AttackMelee);
                AddChoice("Attack with ranged weapons", Buttons.B, this.AttackRanged);
                // Withdraw costs no casualties and is offered only before any fighting. After
                // that, the same A button means Retreat, which still runs a round of casualties.
                if (0 == turn)
                {
                    if (haveFoughtBefore)
                    {
                        AddChoice("Charge!", Buttons.Y, this.AttackCharge);
                    }
                    else
                    {
                        AddChoice("Sneak attack", Buttons.Y, this.AttackSneak);
                    }
                    if (battle.canWithdraw)
                    {
                        AddChoice("Withdraw", Buttons.A, this.Withdraw);
                    }
                }
                else 
                {
                    if (battle.canWithdraw)
                    {
                        AddChoice("Retreat", Buttons.A, this.Retreat);
                    }
                }
            }
            // Incremented on every branch, including loss and win, so 0 is seen only on the first
            // call from the constructor.
            turn++;
        }
        /// <summary>
        /// The first multiplier scales the enemy strength into our losses, and the second scales
        /// our crew into enemy losses. Each multiplier is first varied by a random factor between
        /// 0.7 and 1.2.
        /// </summary>
        private void UpdateCasualties(float ourMultiplier,float theirMultiplier)
        {
            ourMultiplier *= GameBase.ptr.Rand.GetFloat(0.7f,1.2f);
            theirMultiplier *= GameBase.ptr.Rand.GetFloat(0.7f,1.2f);
            // For example, with a strength of 20 and a multiplier of 0.1 × 1.0, ourCasualties is
            // (int)2.0 = 2.
            ourCasualties = (int)(battle.strength * ourMultiplier);
            // Keeps the crew from dropping below minCrewToFight. For example, with a crew of 12, a
            // minimum of 10 and 5 casualties, 12 - 5 = 7 is below 10, so the casualties become 2
            // and the crew ends at exactly 10, which sends AdvanceTurn into its forced-retreat
            // branch.
            if ((gameScreen.playerStats[(int)PlayerStatType.Crew] - ourCasualties) < gameScreen.minCrewToFight)
            {
                ourCasualties = gameScreen.playerStats[(int)PlayerStatType.Crew] - gameScreen.minCrewToFight;
            }
            // Uses the crew count from before this round's losses, because UpdatePlayerStats is
            // only called below. For example, a crew of 30 with a multiplier of 0.5 kills (int)15
            // = 15.
            theirCasualties = (int)(gameScreen.playerStats[(int)PlayerStatType.Crew] * theirMultiplier);
            // Enemy losses are capped at the remaining strength, so a strong round drops strength
            // to exactly 0.
            if (theirCasualties > battle.strength)
            {
                theirCasualties = battle.strength;
            }
            gameScreen.UpdatePlayerStats(PlayerStatType.Crew, (int)-ourCasualties);
            battle.strength -= (int)theirCasualties;
            // Keeps strength from going negative, because AdvanceTurn recognises a win only when
            // strength equals 0.
            if (battle.strength < 0)
            {
                battle.strength = 0;
            }
        }
        /// <summary>
        /// Rebuilds text from scratch: the action line, a blank line, then one sentence on our
        /// losses and one on enemy losses. Each sentence has a 0, 1 or plural form and is picked at
        /// random from three wordings.
        /// </summary>
        private void UpdateText(String str)
        {
            text = str + "\n\n";
            if (0 == (int)ourCasualties)
            {
                int index = GameBase.ptr.Rand.GetInt(3);
                switch (index)
                {
                    case 0:
                        text += "None of your crew die during the attack."; break;
                    case 1:
                        text += "All of your men survive this round of battle."; break;
                    case 2:
                    default:
                        text += "You suffer no casualties during the fighting."; break;
                }
            }
            else if (1 == (int)ourCasualties)
            {
                int index = GameBase.ptr.Rand.GetInt(3);
                switch (index)
                {
                    case 0:
                        text += "You suffer a single casualty during the fighting."; break;
                    case 1:
                        text += "One of your men falls during the battle."; break;
                    case 2:
                    default:
                        text += "Just one of your men is killed this round."; break;
                }
            }
            else
            {
                int index = GameBase.ptr.Rand.GetInt(3);
                switch (index)
                {
                    case 0:
                        text += "You suffer " + (int)ourCasualties + " casualties in the fighting."; break;
                    case 1:
                        text += ((int)ourCasualties) + " of your crew die in the fighting."; break;
                    case 2:
                    default:
                        text += "This round you lose " + ((int)ourCasualties) + " of your crew."; break;
                }
            }

            if (0 == (int)theirCasualties)
            {
                int index = GameBase.ptr.Rand.GetInt(3);
                switch (index)
                {
                    case 0:
                        text += " None of the enemy die during the attack."; break;
                    case 1:
                        text += " All of the enemy survive this round of battle."; break;
                    case 2:
                    default:
                        text += " The enemy suffer no casualties during the fighting."; break;
                }
                // Added only when no enemy died. Each enemy defence value that is zero gets its
                // own note, so both notes can appear together.
                if (0 == combatantEnemy.defenceMelee)
                {
                    text += " They are immune to melee weapons!";
                }
                if (0 == combatantEnemy.defenceRanged)
                {
                    text += " They are immune to ranged weapons!";
                }
            }
            else if (1 == (int)theirCasualties)
            {
                int index = GameBase.ptr.Rand.GetInt(3);
                switch (index)
                {
                    case 0:
                        text += " The enemy suffer a single casualty during the fighting."; break;
                    case 1:
                        text += " One of the enemy falls during the battle."; break;
                    case 2:
                    default:
                        text += " Just one of the enemy is slain during the fighting."; break;
                }
            }
            else
            {
                int index = GameBase.ptr.Rand.GetInt(3);
                switch (index)
                {
                    case 0:
                        text += " The enemy suffer " + (int)theirCasualties + " casualties in the fighting."; break;
                    case 1:
                        text += " " + ((int)theirCasualties) + " of the enemy number die in the fighting."; break;
                    case 2:
                    default:
                        text += " This round you kill " + ((int)theirCasualties) + " of the enemy."; break;
                }
            }
        }
        /// <summary>
        /// The enemy's defenceMelee scales our losses, and the player's attackMelee scales enemy
        /// losses.
        /// </summary>
        public void AttackMelee(System.Object sender, System.EventArgs args)
        {
            UpdateCasualties(combatantEnemy.defenceMelee, combatantPlayer.attackMelee);
            int index = GameBase.ptr.Rand.GetInt(3);
            switch (index)
            {
                case 0:
                    UpdateText("Your crew rely on their swords and cutlasses to fight!"); break;
                case 1:
                    UpdateText("Your men attack with swords and melee weapons!"); break;
                case 2:
                default:
                    UpdateText("Close quarter weapons are used to fight with the enemy!"); break;
            }
            AdvanceTurn();
        }
        public void AttackRanged(System.Object sender, System.EventArgs args) 
        {
            UpdateCasualties(combatantEnemy.defenceRanged, combatantPlayer.attackRanged);
            int index = GameBase.ptr.Rand.GetInt(3);
            switch (index)
            {
                case 0:
                    UpdateText("Ranged weapons are used by your fighting men!"); break;
                case 1:
                    UpdateText("Your crew fire a ranged volley with their weapons!"); break;
                case 2:
                default:
                    UpdateText("Your men attack with muskets and pistols!"); break;
            }
            AdvanceTurn();
        }
        /// <summary>
        /// A charge, offered only on the first turn after an earlier visit, scales our losses by
        /// 0.8 and enemy losses by 1.2. A base of 0.5 becomes 0.4 and 0.6.
        /// </summary>
        public void AttackCharge(System.Object sender, System.EventArgs args)
        { 
            UpdateCasualties(combatantEnemy.defenceMelee * 0.8f, combatantPlayer.attackMelee* 1.2f);
            UpdateText("Your men charge the enemy!");
            AdvanceTurn();
        }
        /// <summary>
        /// A sneak attack, offered only on the first turn of a first encounter, scales our losses
        /// by 0.4 and enemy losses by 1.6. A base of 0.5 becomes 0.2 and 0.8.
        /// </summary>
        public void AttackSneak(System.Object sender, System.EventArgs args) 
        {
            UpdateCasualties(combatantEnemy.defenceMelee * 0.4f, combatantPlayer.attackMelee * 1.6f);
            UpdateText("Your men sneak up on the enemy before attacking ...");
            AdvanceTurn();
        }
        /// <summary>
        /// Leaves without any casualty roll: it only replaces the narration and sets Loss, so
        /// AdvanceTurn shows it with a Continue button.
        /// </summary>
        public void Withdraw(System.Object sender, System.EventArgs args)
        { 
            int index = GameBase.ptr.Rand.GetInt(3);
            switch (index)
            {
                case 0:
                    text = "This is one battle you will leave for another time ..."; break;
                case 1:
                    text = "You order your crew to pull back without engaging the enemy ..."; break;
                case 2:
                default:
                    text = "You decide to avoid battle entirely and instruct your men to withdraw ..."; break;
            }
            gameScreen.battleOutcome = BattleOutcome.Loss;
            AdvanceTurn();
        }
        /// <summary>
        /// A retreat still costs a round of ranged fire, doubling the factor for our losses and
        /// halving the one for enemy losses, and it always ends the battle as a Loss.
        /// </summary>
        public void Retreat(System.Object sender, System.EventArgs args)
        {
            UpdateCasualties(combatantEnemy.defenceRanged *2, combatantPlayer.attackRanged * 0.5f);
            int index = GameBase.ptr.Rand.GetInt(3);
            switch (index)
            {
                case 0:
                    UpdateText("It's time to run for it!"); break;
                case 1:
                    UpdateText("You shout to your men to disengage from the fighting."); break;
                case 2:
                default:
                    UpdateText("Your instruct your men retreat from the battle."); break;
            }
            gameScreen.battleOutcome = BattleOutcome.Loss;
            AdvanceTurn();
        }
        public override void LoadContent()
        {
            base.LoadContent();
        }
        /// <summary>
        /// Removing the screen is the only exit; gameScreen reads the result from battleOutcome.
        /// </summary>
        private void BackToGame(System.Object sender, EventArgs e)
        {
            GameBase.ptr.RemoveScreen(this);
        }
        /// <summary>
        /// Also updates gameScreen.entityManagerResources, so the main screen's resource display
        /// keeps updating while this popup is open.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            entityManager.Update(gameTime);
            entityManagerText.Update(gameTime);
            entityManagerChoices.Update(gameTime);
            gameScreen.entityManagerResources.Update(gameTime);
        }

        /// <summary>
        /// Draw order is background and strength first, then narration, then buttons, with the
        /// resource display drawn last.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            entityManager.Draw(spriteBatch);
            entityManagerText.Draw(spriteBatch);
            entityManagerChoices.Draw(spriteBatch);
            gameScreen.entityManagerResources.Draw(spriteBatch);
        }

        /// <summary>
        /// Only the choice buttons receive input; the background, the strength label and the
        /// narration ignore it.
        /// </summary>
        public override bool HandleInput(InputState input)
        {
            return entityManagerChoices.HandleInput(input);
        }
        public override ScreenType Type()
        {
            return ScreenType.Battle;
        }
        public override bool IsPopup()
        {
            return true;
        }
    }
}
