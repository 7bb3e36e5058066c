/*
 * Builds the Port Crown mansion and the Isle of Pirate Bay scenes of a choice-driven text
 * adventure, with one public handler per scene that all share the (Object, EventArgs) shape. Each
 * handler fills the screen by setting the background and the speaking character, adding text, and
 * calling AddChoice with a label, a controller button and the next handler, so play moves through
 * the scenes by following those links. Story progress lives in the shared actions collection:
 * handlers add or remove PirateAdventureAction flags and later scenes test them to pick which text
 * and which choices appear. Gold changes go through UpdatePlayerStats.
 */
using _Core;
using _Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace _Game
{
    partial class PirateAdventureGameScreen : GameScreen
    {
        #region Event methods

        #region Port Crown

        #region Port Crown Mansion

        /// <summary>
        /// Reached after the mansion guard's password question is answered correctly; records the
        /// PortCrownGivenMansionPassword flag before linking into the lobby.
        /// </summary>
        public void PortCrownMansionSecurityGivePasswordSuccess(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownSoldier;

            AddAction(PirateAdventureAction.PortCrownGivenMansionPassword);

            AddText("Aye, that's correct. I don't know what business the likes of you may have with his grace the governor, but don't forget we are always on guard outside!");
            AddChoice("Continue", Buttons.A, PortCrownHillMansion1);
        }

        /// <summary>
        /// A wrong answer changes no flags and links straight back to PortCrownMansionSecurity, so
        /// the player can try again.
        /// </summary>
        public void PortCrownMansionSecurityGivePasswordFail(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownSoldier;

            AddText("I'm afraid that's the wrong answer!");
            AddChoice("Continue", Buttons.A, PortCrownMansionSecurity);
        }

        /// <summary>
        /// Records the arrest flag, takes gold and offers only one way on, toward the Port Crown
        /// fort jail scene.
        /// </summary>
        public void PortCrownHillMansion1Arrested(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownSoldier;
            AddAction(PirateAdventureAction.PortScummArrestedAtGovernorsMansion);
            AddText("Not so fast! There was a break last night, as you have been the only new visitor recently you must have given out the plans to the mansion! A fine and a few days in jail will sort you out!");            
            // A negative amount is passed to UpdatePlayerStats to deduct 100 gold: a player
            // holding 250 would be left with 150.
            UpdatePlayerStats(PlayerStatType.Gold, -100);
            AddChoice("Go to Jail", Buttons.A, PortCrownHillMansion1Arrested1);
        }

        /// <summary>
        /// Switches the speaker back to PirateAdventureCharacter.Max for the narration and then
        /// hands control to PortCrownFortJail.
        /// </summary>
        public void PortCrownHillMansion1Arrested1(Object sender, EventArgs args)
        {            
            character = PirateAdventureCharacter.Max;
            AddText("You are dragged off to the jail in Port Crown. After several days sharing a room with cockroaches and a rat you are eventually freed ...");          
            AddChoice("Continue", Buttons.A, PortCrownFortJail);
        }

        /// <summary>
        /// Adds the PortScummVisitedGovernorsMansion flag on every entry to the lobby, including
        /// returns from the sitting room, not only the first time.
        /// </summary>
        public void PortCrownHillMansion1(Object sender, EventArgs args)
        {
            // In the room handlers here, direction choices always use the same buttons: X for
            // west, B for east, Y for north and A for south; other choices take whichever button
            // is free.
            UpdateBackground("mansion_inside_1");
            character = PirateAdventureCharacter.Max;
            AddAction(PirateAdventureAction.PortScummVisitedGovernorsMansion);
            AddText("You are in the entrance lobby of the mansion. You sense that you are in a place of refinement and taste, which is why you feel so out of place.");            
            AddChoice("Go west to leave mansion", Buttons.X, PortCrownMansionSecurity);
            AddChoice("Go north to sitting room", Buttons.Y, PortCrownHillMansion2);
        }

        /// <summary>
        /// The sitting room, both hallways and the library do not set character, so whichever
        /// speaker the previous handler set stays in place while these rooms are shown.
        /// </summary>
        public void PortCrownHillMansion2(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            AddText("You are in the sitting room. Various expensive ornaments adorn the room. This room is far too cultured to suit your vulgar nature. In fact, you would term it as \"fancy\".");            
            AddChoice("Go east to hallway", Buttons.B, PortCrownHillMansion3);
            AddChoice("go south to mansion entrance", Buttons.A, PortCrownHillMansion1);        
        }

        public void PortCrownHillMansion3(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            AddText("You are in a hallway, the walls of which are set with various portraits of distinguished looking people. Being of a baser nature you don't appreciate the artistry of the brushwork.");
            AddChoice("Go west to sitting room", Buttons.X, PortCrownHillMansion2);
            AddChoice("Go south to hallway", Buttons.A, PortCrownHillMansion4);            
        }

        public void PortCrownHillMansion4(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            AddText("You are in another hallway. The marble floor is so polished you can almost see your reflection in it, which only serves to make you feel even more like an imposter.");
            AddChoice("Go north to hallway", Buttons.Y, PortCrownHillMansion3);
            AddChoice("Go south to library", Buttons.A, PortCrownHillMansion8);            
        }

        /// <summary>
        /// The library is the hub of the mansion, linking the study to the west, the dining room to
        /// the east and the hallways to the north.
        /// </summary>
        public void PortCrownHillMansion8(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            AddText("You are in the library. The walls are stacked floor to ceiling with all manner of fine books on all kinds of important subjects. Unfortunately, being an uneducated dullard, you only see them as being useful for starting fires.");
            AddChoice("Go west to study", Buttons.X, PortCrownHillMansion9);
            AddChoice("Go east to dining room", Buttons.B, PortCrownHillMansion7);
            AddChoice("Go north to hallway", Buttons.Y, PortCrownHillMansion4);            
        }

        /// <summary>
        /// The study picks one of three governess conversations. When
        /// PortCrownGovernessMissionInProgress is absent, the intro chain starts. When it is
        /// present, the completed ending is offered if AllMirrorPiecesFound returns true; otherwise
        /// the not-completed reminder is offered.
        /// </summary>
        public void PortCrownHillMansion9(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            character = PirateAdventureCharacter.Max;
            AddText("You are in the study. There's a large mahogany desk here with a globe and writing set on it. The governess is here.");            

            // All three branches bind the same label to button A, so the player always sees
            // exactly one "Speak to governess" choice.
            if (actions.Contains(PirateAdventureAction.PortCrownGovernessMissionInProgress) == false)
                AddChoice("Speak to governess", Buttons.A, PortCrownHillMansion9GovernessIntroDescription);
            else if (AllMirrorPiecesFound())
                AddChoice("Speak to governess", Buttons.A, PortCrownHillMansion9GovernessMissionCompleted);
            else
                AddChoice("Speak to governess", Buttons.A, PortCrownHillMansion9GovernessMissionNotCompleted); 

            AddChoice("Go east to library", Buttons.B, PortCrownHillMansion8);
                        
        }

        /// <summary>
        /// First link in a strictly linear chain: description, then Intro0 to Intro4, and finally
        /// MissionNotCompleted. Each step offers only a single Continue choice.
        /// </summary>
        public void PortCrownHillMansion9GovernessIntroDescription(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");     
            character = PirateAdventureCharacter.Max;
            AddText("You approach the governess. She's a middle aged lady who looks good for her age and is obviously used to life's luxuries. However, as you ask about your mission you get the impression that beneath the pleasant exterior she has a ruthless heart of stone ...");            
            AddChoice("Continue", Buttons.A, PortCrownHillMansion9GovernessIntro0);
        }

        /// <summary>
        /// From here the speaker is the governess; the description before this was spoken as
        /// PirateAdventureCharacter.Max.
        /// </summary>
        public void PortCrownHillMansion9GovernessIntro0(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            character = PirateAdventureCharacter.PortCrownGoverness;
            AddText("So you have found me. That took longer than I expected for a man of your means! Come a little closer, as I have a request, no, a demand to make of you ...");            
            AddChoice("Continue", Buttons.A, PortCrownHillMansion9GovernessIntro1);
        }

        public void PortCrownHillMansion9GovernessIntro1(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownGoverness;
            AddText("You should not worry about the soldiers of Port Crown, as I have instructed them not to bother you anymore. In return I want you to find something for me, using whatever means necessary ...");      
            AddChoice("Continue", Buttons.A, PortCrownHillMansion9GovernessIntro2);
        }

        public void PortCrownHillMansion9GovernessIntro2(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownGoverness;
            AddText("There is a magical mirror that bestows youth upon the person who is in possession of it. Unfortunately this mirror was broken a long time ago. I already have one piece of the mirror ... there are seven more ...");      
            AddChoice("Continue", Buttons.A, PortCrownHillMansion9GovernessIntro3);
        }

        /// <summary>
        /// The gold is granted here, in the middle of the chain. The in-progress flag is only added
        /// at the end of the chain, so a visit that reaches this step has not set the flag yet.
        /// </summary>
        public void PortCrownHillMansion9GovernessIntro3(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownGoverness;
            AddText("You should know that you are not the first person I have asked to do this. I first approached the pirate \"Blond beard\" but for some reason he declined ...");            
            
            //Reward character with gold for agreeing to complete mission
            UpdatePlayerStats(PlayerStatType.Gold, GoldFromGoverness);

            AddChoice("Continue", Buttons.A, PortCrownHillMansion9GovernessIntro4);
        }

        public void PortCrownHillMansion9GovernessIntro4(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownGoverness;
            // Offers no path back into the intro. Continuing leads to MissionNotCompleted, which
            // sets the flag that sends later study visits away from the intro.
            AddText("I give you a sum of gold so you can buy yourself a seagoing vessel at the shipyards. Be warned, if I have not heard from you in 30 days then I will put a price on your head so high you will never see another day ...");            
            AddChoice("Continue", Buttons.A, PortCrownHillMansion9GovernessMissionNotCompleted);
        }

        /// <summary>
        /// Serves both as the end of the intro chain and as the reply on later visits while pieces
        /// are still missing. Adding PortCrownGovernessMissionInProgress each time is harmless for
        /// the study's checks, which only test whether the flag is present.
        /// </summary>
        public void PortCrownHillMansion9GovernessMissionNotCompleted(Object sender, EventArgs args)
        {           
            character = PirateAdventureCharacter.PortCrownGoverness;
            AddAction(PirateAdventureAction.PortCrownGovernessMissionInProgress);
            AddText("Once you have acquired all seven pieces of the mirror then bring them to me. If you can do that then you will never want for rum or anything else ever again ...");
            // Links back to the study, which now skips the intro because the in-progress flag is
            // set.
            AddChoice("Continue", Buttons.A, PortCrownHillMansion9);
        }

        /// <summary>
        /// Only reached from the study once AllMirrorPiecesFound returns true. It leads into the
        /// final choice and nothing else.
        /// </summary>
        public void PortCrownHillMansion9GovernessMissionCompleted(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownGoverness;
            AddText("Remarkable ... you actually completed my mission! Now ... who are you going to spend all that gold with?");
            AddChoice("Continue", Buttons.A, PortCrownHillMansion9GovernessMissionCompletedFinalChoice);
        }

        /// <summary>
        /// Shows the ending picker with the FinalChoice background. It offers four choices, each on
        /// its own face button, and each leads to a different ending handler.
        /// </summary>
        public void PortCrownHillMansion9GovernessMissionCompletedFinalChoice(Object sender, EventArgs args)
        {
            UpdateBackground("FinalChoice");
            character = PirateAdventureCharacter.Max;

            // Clears the text left by the governess so that only the four choices remain on this
            // screen.
            RemoveText();

            AddChoice("The nun who owes you a favor", Buttons.Y, PortCrownHillMansion9GovernessMissionCompleted1);
            AddChoice("The Amazonian who loves a debate", Buttons.X, PortCrownHillMansion9GovernessMissionCompleted2);
            AddChoice("The pirate temptress", Buttons.B, PortCrownHillMansion9GovernessMissionCompleted3);
            AddChoice("The exotic alchemist", Buttons.A, PortCrownHillMansion9GovernessMissionCompleted4);
            
        }

        /// <summary>
        /// All four ending handlers follow the same pattern. Each builds a
        /// PirateAdventureScrollingTextScreen from the text and a name that differs per ending,
        /// adds it through GameBase.ptr.AddScreen and then sets exitGame. This one passes
        /// FinalScreenNun.
        /// </summary>
        public void PortCrownHillMansion9GovernessMissionCompleted1(Object sender, EventArgs args)
        {
            string text = "end text";

            GameBase.ptr.AddScreen(new PirateAdventureScrollingTextScreen(text, "FinalScreenNun"));
            // Unlike the scene handlers, this handler adds no choices, so exitGame is the only
            // state it leaves for the screen to act on.
            exitGame = true;
        }

        public void PortCrownHillMansion9GovernessMissionCompleted2(Object sender, EventArgs args)
        {
            string text = "end text";

            // Same pattern as the first ending handler, with FinalScreenAmazon.
            GameBase.ptr.AddScreen(new PirateAdventureScrollingTextScreen(text, "FinalScreenAmazon"));
            exitGame = true;
        }

        public void PortCrownHillMansion9GovernessMissionCompleted3(Object sender, EventArgs args)
        {
            string text = "end text";

            // Same pattern as the first ending handler, with FinalScreenPirate.
            GameBase.ptr.AddScreen(new PirateAdventureScrollingTextScreen(text, "FinalScreenPirate"));
            exitGame = true;
        } 

        public void PortCrownHillMansion9GovernessMissionCompleted4(Object sender, EventArgs args)
        {
            string text = "end text";

            // Same pattern as the first ending handler, with FinalScreenAlchemist.
            GameBase.ptr.AddScreen(new PirateAdventureScrollingTextScreen(text, "FinalScreenAlchemist"));
            exitGame = true;
        }                

        /// <summary>
        /// Reaches the governor's conversation and the bedroom. The governor's choice changes
        /// depending on whether he has been met before.
        /// </summary>
        public void PortCrownHillMansion7(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            character = PirateAdventureCharacter.Max;
            AddText("You are in the dining room, which is presumably used for many social occasions. A long wooden table spans almost the entire room. It has enough silverware on it to keep you in rum for a whole year. The governor is here, looking out of the window.");            

            AddChoice("Go west to library", Buttons.X, PortCrownHillMansion8);

            // The two conditions are exact opposites on PortCrownMetGovernor, so exactly one
            // "Speak to governor" choice is bound to button A. The first visit goes through the
            // description, and later visits go straight to the conversation.
            if (actions.Contains(PirateAdventureAction.PortCrownMetGovernor))
                AddChoice("Speak to governor", Buttons.A, PortCrownHillMansion7SpeakToGovernor); ;
            if (actions.Contains(PirateAdventureAction.PortCrownMetGovernor) == false)
                AddChoice("Speak to governor", Buttons.A, PortCrownHillMansion7SpeakToGovernorDescription); ;

            AddChoice("Go north to bedroom", Buttons.Y, PortCrownHillMansion5);            
        }

        /// <summary>
        /// Sets PortCrownMetGovernor so that the dining room skips this description from now on.
        /// Its Continue choice uses button Y, not A.
        /// </summary>
        public void PortCrownHillMansion7SpeakToGovernorDescription(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddAction(PirateAdventureAction.PortCrownMetGovernor);            
            AddText("The governor is a stout man who looks as though he enjoys fine food and wine. You can imagine he hasn't done anything of importance in years. Port Crown is basically run by the Crown Navy, the governor is just a figurehead");
            AddChoice("Continue", Buttons.Y, PortCrownHillMansion7SpeakToGovernor);
        }

        /// <summary>
        /// Picks the governor's text in this order. If the champagne mission is completed, he
        /// thanks the player. Otherwise, with no governess mission he is puzzled. With the
        /// governess mission but no champagne mission, he starts it. With both, he reminds the
        /// player. The hello sound plays every time.
        /// </summary>
        public void PortCrownHillMansion7SpeakToGovernor(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownGoverner;

            GameBase.ptr.AudioManager.PlaySound(helloSound);

            if (actions.Contains(PirateAdventureAction.PortCrownChampagneMissionCompleted) == true)
                AddText("Thank you so much for finding my champagne! <hic>");
            else
            {
                if (actions.Contains(PirateAdventureAction.PortCrownGovernessMissionInProgress) == false)
                    AddText("Mission? What on earth are you on about, old boy?");
                else if (actions.Contains(PirateAdventureAction.PortCrownChampagneMissionInProgress) == false)
                {
                    // Starting the champagne mission here means the third text branch is only seen
                    // on the next conversation, and the reminder on the ones after that.
                    AddAction(PirateAdventureAction.PortCrownChampagneMissionInProgress);
                    AddText("Sir, you appear to be a man of nefarious means. I lost a fine vintage of champagne some time ago, during a battle on a navy warship. If you can return it to me then I will reward you handsomely!");
                }
                else
                    AddText("Don't forget that if you can return my champagne to me I will reward you handsomely, old boy ...");

                // The item choices depend only on the Found flags, not on the mission flags. For
                // example, a player holding the champagne before the governess mission is active
                // still sees "Give him champagne", on Y. The completed branch never reaches these
                // checks.
                if (actions.Contains(PirateAdventureAction.FoundBottleOfChampagne))
                    AddChoice("Give him champagne", Buttons.Y, PortCrownHillMansion7SpeakToGovernorReturnChampagne);
                if (actions.Contains(PirateAdventureAction.FoundBottleOfWine))
                    AddChoice("Give him bottle of wine", Buttons.B, PortCrownHillMansion7SpeakToGovernorReturnWine);
            }

            AddChoice("Continue", Buttons.A, PortCrownHillMansion7);
        }

        /// <summary>
        /// Closes the champagne mission in a set order: it removes the in-progress flag, adds the
        /// completed flag, and removes the champagne so it can't be handed over again. Because the
        /// conversation checks the completed flag first, later talks only show the thank-you text.
        /// </summary>
        public void PortCrownHillMansion7SpeakToGovernorReturnChampagne(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownGoverner;
            RemoveAction(PirateAdventureAction.PortCrownChampagneMissionInProgress);
            AddAction(PirateAdventureAction.PortCrownChampagneMissionCompleted);
            RemoveAction(PirateAdventureAction.FoundBottleOfChampagne);
            // Adds 100 gold as the reward. Unlike the arrest, the amount is positive.
            UpdatePlayerStats(PlayerStatType.Gold, 100);
            AddText("Ah ... you have returned my treasure to me! Well done in finding it, old boy. It means more to me than anything ... except the governess of course, haha!");            
            AddChoice("Continue", Buttons.A, PortCrownHillMansion7);                                                                                                          
        }

        /// <summary>
        /// Handing over wine removes no flag and grants nothing, and it links back to the
        /// conversation, so the wine stays in the player's possession.
        /// </summary>
        public void PortCrownHillMansion7SpeakToGovernorReturnWine(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownGoverner;
            AddText("No you have brought me wine, old boy. I asked for a fine vintage of champagne! I am above such coarse drinks, these days.");
            AddChoice("Continue", Buttons.A, PortCrownHillMansion7SpeakToGovernor);
        }

        /// <summary>
        /// Like the other mansion rooms without dialogue, the bedroom leaves character unchanged.
        /// </summary>
        public void PortCrownHillMansion5(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            AddText("You are in the main bedroom. An enormous four poster bed dominates the room. By the looks of it you guess it has only been used for sleeping. You find yourself thinking back to an ex girlfriend ...");            

            AddChoice("Go north to bathroom", Buttons.Y, PortCrownHillMansion6);
            AddChoice("Go south to dining room", Buttons.A, PortCrownHillMansion7);
        }

        /// <summary>
        /// The bathroom's choices depend on flags. The cabinet is on Y and the mirror is on X, with
        /// one version of each shown.
        /// </summary>
        public void PortCrownHillMansion6(Object sender, EventArgs args)
        {
            UpdateBackground("mansion_inside_4");
            AddText("You're in the bathroom. There's a large iron bath here, the kind of which you have never seen before. Your idea of cleanliness is to walk home in the rain after being thrown out of the local tavern. There's also a large mirror attached to a cabinet.");
            AddChoice("Go south to bedroom", Buttons.A, PortCrownHillMansion5);

            // The cabinet search succeeds only while neither FoundMirrorPieceIsleOfTheAmazonians
            // nor FoundSilverHairbrush is set. Because a success adds the hairbrush flag, the
            // cabinet yields the brush once and fails on later visits.
            if ((actions.Contains(PirateAdventureAction.FoundMirrorPieceIsleOfTheAmazonians) == false) && (actions.Contains(PirateAdventureAction.FoundSilverHairbrush) == false))
                AddChoice("Examine cabinet", Buttons.Y, PortCrownHillMansion6ExamineCabinetSuccess);
            else
                AddChoice("Examine cabinet", Buttons.Y, PortCrownHillMansion6ExamineCabinetFail);

            // The note reading is offered only while FoundNoteForPirateBay is set and
            // PirateBayDiscovered is not. Once the bay is found by either route, the mirror goes
            // back to the plain examine text.
            if ((actions.Contains(PirateAdventureAction.PirateBayDiscovered) == false) && (actions.Contains(PirateAdventureAction.FoundNoteForPirateBay) == true))
                AddChoice("Look at note in mirror", Buttons.X, PortCrownHillMansion6ExamineMirrorSuccess);
            else
                AddChoice("Examine mirror", Buttons.X, PortCrownHillMansion6ExamineMirrorFail);
        }

        /// <summary>
        /// Sets PirateBayDiscovered. Because of this, PirateBayStart skips its first-arrival text
        /// if the note was read here first.
        /// </summary>
        public void PortCrownHillMansion6ExamineMirrorSuccess(Object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.PirateBayDiscovered);
            AddText("Holding the note against the mirror all becomes clear. It seems to be a set of directions for a secret island. Maybe you should head back to your ship and look for it?");
            AddChoice("Continue", Buttons.A, PortCrownHillMansion6);
        }

        public void PortCrownHillMansion6ExamineMirrorFail(Object sender, EventArgs args)
        {                       
            AddText("You gaze deeply into the mirror ... and are delighted by what is looking back.");
            AddChoice("Continue", Buttons.A, PortCrownHillMansion6);
        }

        /// <summary>
        /// Adds FoundSilverHairbrush, which also turns off this success branch in the bathroom's
        /// cabinet check.
        /// </summary>
        public void PortCrownHillMansion6ExamineCabinetSuccess(Object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.FoundSilverHairbrush);
            AddText("With a total lack of guilt you rifle through all the drawers, finding an expensive-looking silver hairbrush. Naturally you hold on to it for \"safe keeping\"");
            AddChoice("Continue", Buttons.A, PortCrownHillMansion6);
        }

        public void PortCrownHillMansion6ExamineCabinetFail(Object sender, EventArgs args)
        {
            AddText("Unless you want to adorn yourself with makeup there's nothing of interest in the cabinet.");
            AddChoice("Continue", Buttons.A, PortCrownHillMansion6);
        }

        #endregion

        #endregion

        #region Isle of Pirate Bay

        #region Pirate bay start

        /// <summary>
        /// Entry scene for the bay. Without PirateBayDiscovered it sets the flag and loops back to
        /// itself through Continue. The second pass then takes the discovered branch, which sets
        /// the location and map and offers the cave and the ship.
        /// </summary>
        public void PirateBayStart(Object sender, EventArgs args)
        {
            UpdateBackground("cave_outside");
            // Resets numTimesOpenedBox to 0 on every arrival, including the self-loop and the
            // return from PirateBay65Fail.
            numTimesOpenedBox = 0;

            if( actions.Contains(PirateAdventureAction.PirateBayDiscovered) == true)
            {
                // gameLocation, oceanMapLocation and map are only set in the discovered branch. On
                // a first arrival they are set after the Continue loop back to this handler.
                gameLocation = PirateAdventureLocation.PirateBay;
                oceanMapLocation = PirateAdventureLocation.PirateBay;
                map = PirateAdventureMap.PirateBay;
                AddText("You are at the entrance to a dark cave in the secluded bay. The swell of the ocean is quite strong here, and huge torrents crash against the cliffs of the pirate bay.");

                // Entering the cave needs the FoundLantern flag. Without it, the same Y button
                // leads to PirateBay65Fail instead of PirateBay65.
                if( actions.Contains(PirateAdventureAction.FoundLantern) == true)
                    AddChoice("Enter cave", Buttons.Y, PirateBay65);
                else
                    AddChoice("Enter cave", Buttons.Y, PirateBay65Fail);

                AddChoice("Return to ship and set sail!", Buttons.A, OceanMap);
            }
            else
            {
                AddAction(PirateAdventureAction.PirateBayDiscovered);
                AddText("You arrive at a secluded bay using the directions on the note you were given. After some time searching you notice a tree on the beach that looks out of place. You move it to one side to discover an entrance to a cave system.");            
                AddChoice("Continue", Buttons.A, PirateBayStart);
            }            
        }

        /// <summary>
        /// Sets gameLocation to PirateAdventureLocation.Max and links back to PirateBayStart.
        /// Because the flag is set by this point, that handler takes its discovered branch and
        /// assigns PirateBay again.
        /// </summary>
        public void PirateBay65Fail(Object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            AddText("Unfortunately without a means of lighting your way it would be madness to enter the cave ...");
            AddChoice("Continue", Buttons.A, PirateBayStart);
        }

        #endregion

        #region Pirate bay rows
        /// <summary>
        /// The cave rooms are named by a two-digit grid position. The first digit rises by one
        /// going east and the second rises by one going south. For example, PirateBay10 links east
        /// to PirateBay20 and south to PirateBay11, and PirateBay50 links east to 60 and south to
        /// 51.
        /// </summary>
        public void PirateBay10(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go east", Buttons.B, PirateBay20);
            AddChoice("Go south", Buttons.A, PirateBay11);        
        }

        public void PirateBay20(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go west", Buttons.X, PirateBay10);
            AddChoice("Go east", Buttons.B, PirateBay30);        
        }

        public void PirateBay30(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
            AddChoice("Go west", Buttons.X, PirateBay20);            
            AddChoice("Go east", Buttons.B, PirateBay40);
        }

        public void PirateBay40(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
            AddChoice("Go west", Buttons.X, PirateBay30);            
            AddChoice("Go east", Buttons.B, PirateBay50);
        }

        public void PirateBay50(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");            
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");                                    
            AddChoice("Go west", Buttons.X, PirateBay40);
            // PirateBay50 is the only room in the top row with three exits; its south exit leads
            // down to PirateBay51.
            AddChoice("Go east", Buttons.B, PirateBay60);
            AddChoice("Go south", Buttons.A, PirateBay51);        
        }

        public void PirateBay60(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");                      
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go west", Buttons.X, PirateBay50);
            AddChoice("Go east", Buttons.B, PirateBay70);
        }      

        /// <summary>
        /// Assigns PirateBayPirates3 to battleEnemy. This room links only back west to PirateBay60.
        /// </summary>
        public void PirateBay70(Object sender, EventArgs args)
        {
            battleEnemy = BattleEnemy.PirateBayPirates3;
            UpdateBackground("cave_inside_2");
            AddText("You are in a dark and gloomy cave, at a dead end. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go west", Buttons.X, PirateBay60);
        }
        

        /// <summary>
        /// PirateBay11 sits in column 1 between PirateBay10 to the north and PirateBay12 to the
        /// south.
        /// </summary>
        public void PirateBay11(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go north", Buttons.Y, PirateBay10);
            AddChoice("Go south", Buttons.A, PirateBay12);
        }

        /// <summary>
        /// Only east and south are linked from PirateBay21. Within this grid it is reached from
        /// PirateBay31 and PirateBay22, not from PirateBay20 or PirateBay11.
        /// </summary>
        public void PirateBay21(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go east", Buttons.B, PirateBay31);
            AddChoice("Go south", Buttons.A, PirateBay22);
        }

        public void PirateBay31(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
            AddChoice("Go west", Buttons.X, PirateBay21);
            AddChoice("Go east", Buttons.B, PirateBay41);            
        }     

        public void PirateBay41(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");            
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go west", Buttons.X, PirateBay31);
            AddChoice("Go south", Buttons.A, PirateBay42);            
        }     

        public void PirateBay51(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go north", Buttons.Y, PirateBay50);            
            AddChoice("Go south", Buttons.A, PirateBay52);
        }

        public void PirateBay61(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go east", Buttons.B, PirateBay71);
            AddChoice("Go south", Buttons.A, PirateBay62);
        }          

        public void PirateBay71(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");            
            AddChoice("Go west", Buttons.X, PirateBay61);
            AddChoice("Go south", Buttons.A, PirateBay72);    
        }     

        /// <summary>
        /// Assigns PirateBayPirates1 to battleEnemy, and it is the westernmost room linked here. It
        /// is reached from PirateBay12 by going west, following the grid rule: column 0, row 2.
        /// </summary>
        public void PirateBay02(Object sender, EventArgs args)
        {
            battleEnemy = BattleEnemy.PirateBayPirates1;
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
            AddChoice("Go east", Buttons.B, PirateBay12);
            AddChoice("Go south", Buttons.A, PirateBay03);
        }

        /// <summary>
        /// PirateBay12 has three exits, linking west to PirateBay02, north to PirateBay11 and south
        /// to PirateBay13.
        /// </summary>
        public void PirateBay12(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
            AddChoice("Go west", Buttons.X, PirateBay02);
            AddChoice("Go north", Buttons.Y, PirateBay11);
            AddChoice("Go south", Buttons.A, PirateBay13);
        }

        /// <summary>
        /// PirateBay22 connects north to PirateBay21 and south to PirateBay23, following the grid
        /// rule: the second digit goes up by one going south.
        /// </summary>
        public void PirateBay22(Object sender, EventArgs args)
        {
            UpdateBackground("cave_inside_1");
            AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
            AddChoice("Go north", Buttons.Y, PirateBay21);
            AddChoice("Go south", Buttons.A, PirateBay23);
        }
        #endregion
        #endregion
 
        #endregion
    }
}
