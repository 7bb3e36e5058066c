/*
 * Builds the graveyard, chapel, crypt, dungeon and ground-floor house scenes of a text adventure,
 * each scene as an event handler on this partial game screen. A handler shows a scene by calling
 * UpdateBackground, AddText and AddChoice, and each choice names the handler to run when its
 * gamepad button is pressed, so play moves from handler to handler. Progress is kept in the shared
 * actions collection. Handlers read it with Contains to pick the text and choices, and record new
 * progress with AddAction. Puzzles unlock in order through these flags: the chapel key and a light
 * lead into the chapel, then the bench hatch, the crypt, the sword in the statue, the dungeon and
 * the iron maiden ring.
 */
using _Core;
using _Core.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace _Game
{
    partial class HalloweenScreamGameScreen : GameScreen
    {       
        /// <summary>
        /// Gives the front door key once, and only after the greenhouse note has been recorded;
        /// before the note, and on any visit after the key is recorded, the same dead-flowers text
        /// is shown. Continue always returns to Gardens.
        /// </summary>
        public void GardenFlowersExamine(object sender, EventArgs args)
        {
            // Example: with found_greenhouse_note recorded and no key yet, this branch is taken
            // and found_house_front_door_key is added, so the next examination takes the else
            // branch.
            if (actions.Contains(Action.found_house_front_door_key) == false && actions.Contains(Action.found_greenhouse_note))
            {
                AddText("The flowers are long since dead. You rummage around and find a large iron key just beneath the surface of the soil. Now you should be able to get into the house.");
                AddAction(Action.found_house_front_door_key);                
            }
            else
            {
                AddText("The flowers are long since dead. There's nothing of interest here.");
            }

            AddChoice("Continue", Buttons.A, Gardens);
        }

        /// <summary>
        /// Outdoor hub that links the graves, the chapel and the house front door; it reads and
        /// sets no progress flags.
        /// </summary>
        public void Graveyard(object sender, EventArgs args)
        {     
            UpdateBackground("graveyard");
            AddText("You are in a small private graveyard where family members appear to be buried. Most of the graves look as though they haven't been disturbed in years, but 3 of the graves have fresh flowers on them.");

            AddChoice("Examine graves", Buttons.A, GraveyardExamineGraves);
            AddChoice("Go west to chapel", Buttons.X, ChapelOutside);
            AddChoice("Go east to house entrance", Buttons.B, OutsideHouseFrontDoor);
        }

        /// <summary>
        /// The Enter chapel choice is always on X, but its target depends on progress, so the gate
        /// lives here and not inside the chapel handlers.
        /// </summary>
        public void ChapelOutside(object sender, EventArgs args)
        {
            UpdateBackground("chapel");
            AddText("You are outside a small chapel that looks rather weather-beaten and in some state of disrepair. Long grass surrounds the chapel.");

            // Without the chapel key the door is locked, whatever light the player carries.
            if (actions.Contains(Action.found_chapel_key) == false)
            {
                AddChoice("Enter chapel", Buttons.X, ChapelNoKey);
            }            
            else if(actions.Contains(Action.found_candle) == false && actions.Contains(Action.found_matches) == false)
            {
                // Reached only once the key is recorded. Entry is refused only when both the
                // candle and the matches are missing. Example: key plus matches without a candle
                // makes this condition false, so play falls through to ChapelInside.
                AddChoice("Enter chapel", Buttons.X, ChapelNoCandleOrMatch);
            }
            else
            {
                // The fourth AddChoice argument takes the same kind of value as successSound,
                // which ChapelExamineBenches passes to AudioManager.PlaySound.
                AddChoice("Enter chapel", Buttons.X, ChapelInside, "wood_creak_1");
            }

            AddChoice("Go east to graveyard", Buttons.B, Graveyard);
        }

        public void ChapelNoKey(object sender, EventArgs args)
        {
            AddText("You try the door handle to the chapel but it seems to be locked. The lock seems to be made of bronze.");
            AddChoice("Continue", Buttons.A, ChapelOutside);
        }

        public void ChapelNoCandleOrMatch(object sender, EventArgs args)
        {
            AddText("You open the chapel door but it's pitch black inside and you literally can't see a thing. It's too dangerous to enter unless you have a means to light your way.");
            AddChoice("Continue", Buttons.A, ChapelOutside);
        }

        public void ChapelInside(object sender, EventArgs args)
        {
            // found_chapel is added on every entry, not just the first.
            AddAction(Action.found_chapel);
            UpdateBackground("pews");
            AddText("With your candle illuminating the way you look around to see many benches lined up in front of a large cross. The stained glass windows have all been boarded up from the inside.");
            
            AddChoice("Examine cross", Buttons.X, ChapelExamineCross);

            // Crypt records found_crypt, so after the first crypt visit the A slot goes straight
            // down and Examine benches is no longer offered from here.
            if (actions.Contains(Action.found_crypt) == true)
            {
                AddChoice("Enter Crypt", Buttons.A, Crypt, "footsteps-4");
            }
            else
            {
                AddChoice("Examine benches", Buttons.A, ChapelExamineBenches);
            }

            AddChoice("Examine windows", Buttons.Y, ChapelExamineWindows);
            AddChoice("Leave chapel", Buttons.B, ChapelOutside);
        }

        public void ChapelExamineBenches(object sender, EventArgs args)
        {
            // The hatch is revealed only after found_crypt_seat_number, which is set by a handler
            // not in this file.
            if (actions.Contains(Action.found_crypt_seat_number) == false)
            {
                AddText("The benches are of no particular interest. They are all arranged to be facing the cross. You seem to remember a picture of this scene somewhere in the house ... maybe you should look again?");
            }
            else
            {
                AddText("You pay particular attention to the bench shown in the portrait you saw in the armory. Underneath the bench appears to be a hatch. But where does it lead?");

                // Played each time this branch is shown, not only on the first discovery.
                GameBase.ptr.AudioManager.PlaySound(HalloweenScreamGameScreen.successSound);

                // Offers the first way into the crypt. It uses Y because A is taken by Continue,
                // which is added after the if/else.
                AddChoice("Enter hatch", Buttons.Y, Crypt, "footsteps-4");                
            }

            AddChoice("Continue", Buttons.A, ChapelInside);
        }

        public void ChapelExamineWindows(object sender, EventArgs args)
        {
            AddText("You look behind a gap in the wooden boards to see that the glass windows are displaying scenes from the crusades.");
            AddChoice("Continue", Buttons.A, ChapelInside);
        }

        public void ChapelExamineCross(object sender, EventArgs args)
        {
            AddText("The cross appears to be made of oak. Looking behind you see someone has inserted a dagger into the cross.");
            AddChoice("Examine dagger", Buttons.Y, ChapelExamineDagger);
            AddChoice("Continue", Buttons.A, ChapelInside);
        }

        public void ChapelExamineDagger(object sender, EventArgs args)
        {
            AddText("The dagger is stuck fast, you cannot get it out. Who would commit such an act of blasphemy?");
            AddChoice("Continue", Buttons.A, ChapelInside);
        }

        public void Crypt(object sender, EventArgs args)
        {
            // Recorded on every entry, whether from the hatch, the chapel or the dungeon stairs.
            // This is what makes ChapelInside offer direct crypt entry.
            AddAction(Action.found_crypt);

            UpdateBackground("crypt");

            // This check and the one below read the same flag, so the open-coffin text and the Go
            // down choice always appear together.
            if (actions.Contains(Action.unlocked_dungeon) == true)
            {
                AddText("You are in a small dark crypt. Dust permeates the stale air and the corners of the room are choked with cobwebs. Two large stone coffins dominate the room, one of which is open revealing stairs leading down.");
            }
            else
            {
                AddText("You are in a small dark crypt. Dust permeates the stale air and the corners of the room are choked with cobwebs. Two large stone coffins dominate the room.");
            }

            AddChoice("Examine first coffin", Buttons.X, CryptExamineFirstCoffin);
            AddChoice("Examine second coffin", Buttons.B, CryptExamineSecondCoffin);

            if (actions.Contains(Action.unlocked_dungeon) == true)
            {
                // This is the only way into Dungeon shown in this file.
                AddChoice("Go down to dungeon", Buttons.A, Dungeon, "footsteps-4");
            }

            AddChoice("Go up to chapel", Buttons.Y, ChapelInside, "footsteps-4");
        }

        public void CryptExamineFirstCoffin(object sender, EventArgs args)
        {
            AddText("The first coffin is empty. The heavy stone lid lies next to it on the floor, broken into pieces. It appears there was an outline of a lady wearing a gown chiseled into the coffin lid.");
            AddChoice("Continue", Buttons.A, Crypt);
        }

        public void CryptExamineSecondCoffin(object sender, EventArgs args)
        {
            // States, in order: dungeon already unlocked shows the open coffin; otherwise having
            // the sword offers to insert it; otherwise only a lid that won't budge is offered.
            // Examine statue and Continue are added in every state.
            if (actions.Contains(Action.unlocked_dungeon) == false)
            {
                AddText("The second coffin has a statue of a knight lying on top of it, worked into the lid. The knight has its arms crossed over its chest and there's a gap for a sword underneath. Maybe there's a sword in the armory?");

                // found_sword is set outside this file. Both inner choices use X, so exactly one
                // of them fills the slot.
                if (actions.Contains(Action.found_sword) == true)
                {
                    AddChoice("Insert sword into statue", Buttons.X, CryptPutSwordOnStatue, "tomb_scrape");
                }
                else
                {
                    AddChoice("Open coffin", Buttons.X, CryptOpenCoffin);
                }
            }
            else
            {
                AddText("The second coffin is open revealing stairs leading down. There's a coffin lid with a statue of a knight holding a sword lying next to it.");
            }

            AddChoice("Examine statue", Buttons.Y, CryptExamineStatue);
            AddChoice("Continue", Buttons.A, Crypt);
        }

        public void CryptExamineStatue(object sender, EventArgs args)
        {
            AddText("The statue is of a medieval knight in full armour. It looks remarkably like the figure in the portrait you saw in the armory. Although old, the statue is remarkably well preserved.");
            AddChoice("Continue", Buttons.A, CryptExamineSecondCoffin);
        }

        public void CryptOpenCoffin(object sender, EventArgs args)
        {
            AddText("Despite using all your strength the coffin lid simply won't budge.");
            AddChoice("Continue", Buttons.A, CryptExamineSecondCoffin);
        }

        public void CryptPutSwordOnStatue(object sender, EventArgs args)
        {
            AddText("You push the sword into the crossed arms of the statue. There's a grinding sound from the coffin and the lid moves to one side before falling on the floor ...");
            // After this flag is set, returning to CryptExamineSecondCoffin takes its else branch,
            // and Crypt shows the stairs and the Go down choice.
            AddAction(Action.unlocked_dungeon);
            AddChoice("Continue", Buttons.A, CryptExamineSecondCoffin);
        }

        /// <summary>
        /// Reads and sets no flags. Each exit leads to a dungeon sub-scene or back up to Crypt.
        /// </summary>
        public void Dungeon(object sender, EventArgs args)
        {
            UpdateBackground("dungeon");
            AddText("You are in a small room carved out of rock. The air is thick with the smell of decay. There are several rusting metal contraptions here which you suspect may be torture devices.");

            AddChoice("Examine rack", Buttons.X, DungeonExamineRack);
            AddChoice("Examine iron maiden", Buttons.B, DungeonExamineIronMaiden);
            AddChoice("Examine manacles", Buttons.A, DungeonExamineManacles);
            AddChoice("Go up to crypt", Buttons.Y, Crypt, "footsteps-4");
        }

        public void DungeonExamineManacles(object sender, EventArgs args)
        {
            AddText("The manacles are chained to the wall. They appear to have a spring-loaded mechanism built into them, that go around the wrists.");
            AddChoice("Wear manacles", Buttons.X, DungeonWearManacles);
            AddChoice("Ignore manacles", Buttons.B, Dungeon);
        }

        public void DungeonWearManacles(object sender, EventArgs args)
        {
            // Ends play in this scene: the game screen is removed and a scrolling text screen with
            // the graveyard texture is added. No choices are added, because this screen no longer
            // takes input.
            GameBase.ptr.RemoveScreen(this);

            string wearManaclesString = "You put your wrist through the manacle and it snaps into place. You can't get it off ... there's no key and you can't break the solid iron to free yourself. You're going to be in this dungeon for a long time ...";

            // ScrollingTextScreenFadeTime is a shared static member of this class, used here as
            // the fade length for the new screen.
            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(wearManaclesString, "textures/graveyard", HalloweenScreamGameScreen.ScrollingTextScreenFadeTime));
        }

        public void DungeonExamineRack(object sender, EventArgs args)
        {
            AddText("The rack is a stone table with chains at either end. There's a wheel on the side, presumably to stretch the unfortunate person who would be lying on the table. I wonder if they confessed ...");
            AddChoice("Continue", Buttons.A, Dungeon);
        }

        public void DungeonExamineIronMaiden(object sender, EventArgs args)
        {
            // Checked first on purpose. Once the ring is recorded, the key branch is skipped, so
            // the maiden can't be unlocked twice and the ring can't be taken again.
            if(actions.Contains(Action.found_ring) == true)
            {
                AddText("The iron maiden is open. There's a ramshackle skeleton on the floor splayed out in front of it.");
                AddChoice("Examine skeleton", Buttons.Y, DungeonExamineSkeleton);
            }
            else if(actions.Contains(Action.found_iron_maiden_key) == true)
            {
                AddText("The iron maiden is firmly shut. I wonder what's inside?");
                // found_iron_maiden_key is set outside this file. successSound is attached to this
                // choice, so it plays when the unlock is chosen.
                AddChoice("use key to unlock iron maiden", Buttons.Y, DungeonUnlockIronMaiden, successSound);
            }
            else
            {
                AddText("The iron maiden is firmly shut. I wonder what's inside?");
                AddChoice("Open iron maiden", Buttons.Y, DungeonOpenIronMaiden);
            }

            AddChoice("Continue", Buttons.A, Dungeon);
        }

        public void DungeonExamineSkeleton(object sender, EventArgs args)
        {
            AddText("The skeleton looks ancient. It's dressed in rags. You can tell that it's the skeleton of an adult male.");
            AddChoice("Continue", Buttons.A, DungeonExamineIronMaiden);
        }

        public void DungeonOpenIronMaiden(object sender, EventArgs args)
        {
            AddText("The iron maiden refuses to open. There's a keyhole in the front, next to a handle.");
            AddChoice("Continue", Buttons.A, DungeonExamineIronMaiden);
        }

        public void DungeonUnlockIronMaiden(object sender, EventArgs args)
        {
            AddText("You use the iron key to unlock the iron maiden which suddenly springs open causing a skeleton to fall out, much to your surprise! You take a ring from the skeleton's finger. It has a pentangle motif on it ...");
            // Returning to DungeonExamineIronMaiden with this flag set shows the open maiden and
            // the skeleton.
            AddAction(Action.found_ring);
            AddChoice("Continue", Buttons.A, DungeonExamineIronMaiden);
        }

        /// <summary>
        /// Flavour for the three fresh-flowered graves mentioned in Graveyard. None of the grave
        /// handlers read or set progress flags.
        /// </summary>
        public void GraveyardExamineGraves(object sender, EventArgs args)
        {
            AddText("Three of the gravestones share the same plot. They are large and ornately carved, obviously persons of great importance.");
            
            AddChoice("Examine first gravestone", Buttons.Y, GraveyardFirstGrave);
            AddChoice("Examine second gravestone", Buttons.X, GraveyardSecondGrave);
            AddChoice("Examine third gravestone", Buttons.B, GraveyardThirdGrave);
            AddChoice("Continue", Buttons.A, Graveyard);
        }

        public void GraveyardFirstGrave(object sender, EventArgs args)
        {
            AddText("The smallest gravestone reads \"Here lies Emily Watson. Died 1872, aged 4 years.\"");
            AddChoice("Continue", Buttons.A, GraveyardExamineGraves);
        }

        public void GraveyardSecondGrave(object sender, EventArgs args)
        {
            AddText("The gravestone reads \"Here lies Sir Gerald Watson. Died 1899, aged 60 years.\"");
            AddChoice("Continue", Buttons.A, GraveyardExamineGraves);
        }

        public void GraveyardThirdGrave(object sender, EventArgs args)
        {
            AddText("The third grave doesn't have an inscription. There's a note by the flowers on the grave.");
            AddChoice("Examine note", Buttons.X, GraveyardReadNote);
            AddChoice("Dig grave", Buttons.B, GraveyardDigGrave);
            AddChoice("Continue", Buttons.A, GraveyardExamineGraves);
        }

        public void GraveyardDigGrave(object sender, EventArgs args)
        {
            AddText("I'm not sure that would be a good course of action!");
            AddChoice("Continue", Buttons.A, GraveyardThirdGrave);
        }

        public void GraveyardReadNote(object sender, EventArgs args)
        {
            AddText("The note reads \"Reserved for intruders ...\"");
            AddChoice("Continue", Buttons.A, GraveyardThirdGrave);
        }

        public void GroundFloorLobby(object sender, EventArgs args)
        {
            // Entering the lobby marks the house as the save location; SittingRoom resets this
            // field to string.Empty.
            savegameLocation = savegameLocationHouse;
            AddInventoryButton();

            // mapName is set before either AddMapButton call, so both use the ground floor map.
            mapName = "map_floor_ground_floor";
            AddMapButton();
            UpdateBackground("sitting_room");
            // Recorded on every visit to the lobby.
            AddAction(Action.found_ground_floor_lobby);

            // The map is found on the first visit only. The second AddMapButton call comes after
            // found_map is added, so it runs with that flag already set during this same visit.
            if(actions.Contains(Action.found_map) == false)
            {
                AddText("You are in the ground floor lobby. There's nothing much here, just a few umbrella stands and a table. There's a curious mosaic on the floor, it seems to be a picture of a knight kneeling at a cross. The doorway to the first floor is in front of you. Looking closely at one of the tables you find a map of the house. This will come in handy!");
                AddAction(Action.found_map);
                AddMapButton();
            }
            else
            {               
                AddText("You are in the ground floor lobby. There's nothing much here, just a few umbrella stands and a table. There's a curious mosaic on the floor, it seems to be a picture of a knight kneeling at a cross. The doorway to the first floor is in front of you.");
            }
           
            AddChoice("Go west to sitting room", Buttons.X, SittingRoom);

            // The stairs stay blocked until found_first_floor_key is recorded. In the dining room
            // that flag also swaps the vase for broken pieces.
            if (actions.Contains(Action.found_first_floor_key) == false)
            {
                AddChoice("Go up to first floor", Buttons.Y, FirstFloorLobbyNeedKey);
            }
            else
            {
                AddChoice("Go up to first floor", Buttons.Y, FirstFloorLobby, "footsteps-4");
            }

            AddChoice("Go east to games room", Buttons.B, GamesRoom);
            AddChoice("Exit through front door", Buttons.A, OutsideHouseFrontDoor);
        }

        public void FirstFloorLobbyNeedKey(object sender, EventArgs args)
        {
            AddText("Unfortunately the stairway is blocked by a large oak door which is firmly locked. There's a keyhole in the door ... I wonder where the key is?");
            AddChoice("Continue", Buttons.A, GroundFloorLobby);
        }

        public void SittingRoom(object sender, EventArgs args)
        {
            // Clears the save location that GroundFloorLobby sets, so this room is not kept as the
            // house save point.
            savegameLocation = string.Empty; 

            AddText("You are in a comfortably-furnished sitting room. There are large leather armchairs here and an impressive array of portraits on the walls.");

            AddChoice("Examine armchairs", Buttons.A, SittingRoomExamineArmchairs);
            AddChoice("Examine portraits", Buttons.X, SittingRoomExaminePortraits);
            AddChoice("Go north to dining room", Buttons.Y, DiningRoom);
            AddChoice("Go east to main lobby", Buttons.B, GroundFloorLobby);
        }

        /// <summary>
        /// Of the three portraits, only the woman's leads to the safe; the other two lead to the
        /// empty back-of-portrait scene.
        /// </summary>
        public void SittingRoomExaminePortraits(object sender, EventArgs args)
        {
            AddText("The pictures seem to be of family members. Three of the portraits in particular attract your attention.");

            AddChoice("Examine portrait of young girl", Buttons.Y, SittingRoomExaminePortraitYoungGirl);
            AddChoice("Examine portrait of older man", Buttons.X, SittingRoomExaminePortraitOlderMan);
            AddChoice("Examine portrait of woman", Buttons.B, SittingRoomExaminePortraitWoman);
            AddChoice("Continue", Buttons.A, SittingRoom);
        }

        public void SittingRoomExaminePortraitYoungGirl(object sender, EventArgs args)
        {
            AddText("The portrait is of a young girl, about 4 years old. She is a picture of innocence; jet black hair and a winsome smile. The name underneath reads \"Emily Watson\".");
            AddChoice("Look behind portrait", Buttons.Y, SittingRoomExaminePortraitBackOfPortrait);
            AddChoice("Continue", Buttons.A, SittingRoomExaminePortraits);
        }

        public void SittingRoomExaminePortraitOlderMan(object sender, EventArgs args)
        {
            AddText("The portrait shows a distinguished-looking older man, probably the head of the household. The name reads; \"Sir Gerald Watson\". His face betrays a solemn expression.");
            AddChoice("Look behind portrait", Buttons.Y, SittingRoomExaminePortraitBackOfPortrait);
            AddChoice("Continue", Buttons.A, SittingRoomExaminePortraits);
        }

        public void SittingRoomExaminePortraitWoman(object sender, EventArgs args)
        {
            AddText("The third picture is very different from the other two. The woman is difficult to make out as her face is partially obscured in the gloomy pictures. She is wearing modern clothes, unlike the other two portraits.\nSomething about her seems familiar ...");
            AddChoice("Look behind portrait", Buttons.Y, SittingRoomExaminePortraitBackOfPortraitFindSafe);
            AddChoice("Continue", Buttons.A, SittingRoomExaminePortraits);
        }

        public void SittingRoomExaminePortraitBackOfPortrait(object sender, EventArgs args)
        {
            AddText("You look behind the portrait to find ... nothing.");
            AddChoice("Continue", Buttons.A, SittingRoomExaminePortraits);
        }

        public void SittingRoomExaminePortraitBackOfPortraitFindSafe(object sender, EventArgs args)
        {
            // found_first_pentangle is added only by SittingRoomSafeNumberSuccess5, so after the
            // safe is opened the combination choices are no longer offered.
            if (actions.Contains(Action.found_first_pentangle) == false)
            {
                AddText("You look behind the portrait and find what appears to be a safe built into the wall. There's a combination lock on the safe.");
                AddChoice("Try combination", Buttons.X, SittingRoomTryOpeningSafe);
                AddChoice("Try to break lock", Buttons.B, SittingRoomTryBreakingSafe);
            }
            else
            {
                AddText("You look behind the portrait and see the empty safe you opened earlier.");
            }
            AddChoice("Go back to portraits", Buttons.A, SittingRoomExaminePortraits);
        }

        public void SittingRoomTryBreakingSafe(object sender, EventArgs args)
        {
            AddText("You pummel the lock with your fists ... to little effect.");
            AddChoice("Continue", Buttons.A, SittingRoomExaminePortraitBackOfPortraitFindSafe);
        }

        /// <summary>
        /// Each step offers three numbers, and only one of them moves on. Tracing the chain: 2 to
        /// Success1, 3 to Success2, 1 to Success3, 2 to Success4, then 1 to Success5, giving the
        /// sequence 2, 3, 1, 2, 1. Any wrong number goes to SittingRoomSafeNumberFailed.
        /// </summary>
        public void SittingRoomTryOpeningSafe(object sender, EventArgs args)
        {
            AddText("There are 5 numbered dials on the safe. Which one will you try first?");
            AddChoice("Try number 1", Buttons.Y, SittingRoomSafeNumberFailed);
            // Each correct step has the padlock sound attached to its choice. The final step uses
            // successSound instead.
            AddChoice("Try number 2", Buttons.X, SittingRoomSafeNumberSuccess1, "padlock_60_mm_lock");
            AddChoice("Try number 3", Buttons.B, SittingRoomSafeNumberFailed);
            // Go back at every step leads to SittingRoomExaminePortraitBackOfPortrait.
            AddChoice("Go back", Buttons.A, SittingRoomExaminePortraitBackOfPortrait);
        }

        /// <summary>
        /// Holds no position in the sequence. Try again always goes back to the first dial, so the
        /// whole sequence has to be entered again.
        /// </summary>
        public void SittingRoomSafeNumberFailed(object sender, EventArgs args)
        {
            AddText("The number you tried didn't work. You will have to start the sequence from the beginning.");
            AddChoice("Try again", Buttons.A, SittingRoomTryOpeningSafe);
        }

        public void SittingRoomSafeNumberSuccess1(object sender, EventArgs args)
        {
            AddText("You turn the dial and hear a click. Which number will you try next?");
            AddChoice("Try number 1", Buttons.Y, SittingRoomSafeNumberFailed);
            AddChoice("Try number 2", Buttons.X, SittingRoomSafeNumberFailed);
            AddChoice("Try number 3", Buttons.B, SittingRoomSafeNumberSuccess2, "padlock_60_mm_lock");
            AddChoice("Go back", Buttons.A, SittingRoomExaminePortraitBackOfPortrait);
        }

        public void SittingRoomSafeNumberSuccess2(object sender, EventArgs args)
        {
            AddText("You turn the dial and hear a click. Which number will you try next?");
            AddChoice("Try number 1", Buttons.Y, SittingRoomSafeNumberSuccess3, "padlock_60_mm_lock");
            AddChoice("Try number 2", Buttons.X, SittingRoomSafeNumberFailed);
            AddChoice("Try number 3", Buttons.B, SittingRoomSafeNumberFailed);
            AddChoice("Go back", Buttons.A, SittingRoomExaminePortraitBackOfPortrait);
        }

        public void SittingRoomSafeNumberSuccess3(object sender, EventArgs args)
        {
            AddText("You turn the dial and hear a click. Which number will you try next?");
            AddChoice("Try number 1", Buttons.Y, SittingRoomSafeNumberFailed);
            AddChoice("Try number 2", Buttons.X, SittingRoomSafeNumberSuccess4, "padlock_60_mm_lock");
            AddChoice("Try number 3", Buttons.B, SittingRoomSafeNumberFailed);
            AddChoice("Go back", Buttons.A, SittingRoomExaminePortraitBackOfPortrait);
        }

        public void SittingRoomSafeNumberSuccess4(object sender, EventArgs args)
        {
            AddText("You turn the dial and hear a click. Which number will you try next?");
            // The last correct number swaps the padlock sound for successSound, which marks the
            // opening.
            AddChoice("Try number 1", Buttons.Y, SittingRoomSafeNumberSuccess5, successSound);
            AddChoice("Try number 2", Buttons.X, SittingRoomSafeNumberFailed);
            AddChoice("Try number 3", Buttons.B, SittingRoomSafeNumberFailed);
            AddChoice("Go back", Buttons.A, SittingRoomExaminePortraitBackOfPortrait);
        }

        public void SittingRoomSafeNumberSuccess5(object sender, EventArgs args)
        {
            AddText("The safe opens with a satisfying clunk! You find what appears to be a piece of a pentangle inside, which you keep.");
            // Recording this flag lets SittingRoomExaminePortraitBackOfPortraitFindSafe show the
            // safe as already opened.
            AddAction(Action.found_first_pentangle);
            AddChoice("Continue", Buttons.A, SittingRoomExaminePortraitWoman);
        }

        public void SittingRoomExamineArmchairs(object sender, EventArgs args)
        {
            AddText("The armchairs look comfortable and used.");
            AddChoice("Search armchairs", Buttons.X, SittingRoomSearchArmchairs);
            AddChoice("Sit on armchairs", Buttons.B, SittingRoomSitOnArmchairs);
            AddChoice("Continue", Buttons.A, SittingRoom);
        }

        public void SittingRoomSearchArmchairs(object sender, EventArgs args)
        {
            AddText("After much rummaging around you find a few coins and an enormous amount of fluff.");
            AddChoice("Continue", Buttons.A, SittingRoomExamineArmchairs);
        }

        public void SittingRoomSitOnArmchairs(object sender, EventArgs args)
        {
            AddText("The armchairs are very comfortable. In fact you could sit here all day ... but it's probably not a good idea.");
            AddChoice("Continue", Buttons.A, SittingRoomExamineArmchairs);
        }

        /// <summary>
        /// The room has two layouts, chosen by found_first_floor_key: before it is recorded the
        /// vase can be examined, and after it only broken pieces remain.
        /// </summary>
        public void DiningRoom(object sender, EventArgs args)
        {
            UpdateBackground("dining_room");

            if (actions.Contains(Action.found_first_floor_key) == false)
            {
                AddText("You are in a large dining room, dominated by a varnished table surrounded by 3 chairs. The table doesn't look as though it's been used in a very long time. There is an large ceramic vase on the table.");
                AddChoice("Examine chairs", Buttons.Y, DiningRoomExamineChairs);
                // DiningRoomExamineVase is not defined in this file.
                AddChoice("Examine vase", Buttons.X, DiningRoomExamineVase);
            }
            else
            {
                AddText("You are in a large dining room, dominated by a varnished table surrounded by 3 chairs. The table doesn't look as though it's been used in a very long time. Pieces of a broken vase lie everywhere.");

                // With the vase gone, Examine chairs moves from Y to X.
                AddChoice("Examine chairs", Buttons.X, DiningRoomExamineChairs);
            }            

            AddChoice("Go east to kitchen", Buttons.B, Kitchen);
            AddChoice("Go south to sitting room", Buttons.A, SittingRoom);
        }

        public void DiningRoomExamineChairs(object sender, EventArgs args)
        {
            AddText("The chairs are all of the same size, however only one of them looks as though it's been used often. They are all quite old in design.");
            AddChoice("Continue", Buttons.A, DiningRoom);
        }       
    }
}
