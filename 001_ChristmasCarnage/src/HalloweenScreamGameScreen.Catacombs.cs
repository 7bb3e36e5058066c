/*
 * Builds the catacombs part of a text adventure screen as event handlers, each of which sets a
 * background, adds descriptive text and registers button choices that name the next handler to
 * run. The maze rooms link to each other so that east and west change the first digit of the
 * handler suffix and north and south change the second. Progress is kept in the shared `actions`
 * collection and the `isAVampire` flag. These gate which doors, items and choices appear. The
 * serum endings take the player out of the loop by replacing this screen with a scrolling text
 * screen.
 */
using System;
using Microsoft.Xna.Framework.Input;

using _Core;
namespace _Game
{
    internal partial class HalloweenScreamGameScreen
    {
        /// <summary>
        /// Room north of the lair door. The three-way branch picks the door choice from progress
        /// flags. It offers a walk-through once unlocked, an unlock action while the key is held,
        /// and otherwise a refusal. The handler reached through Buttons.A differs in each case, but
        /// the button itself stays the same.
        /// </summary>
        public void Catacomb41(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in the catacombs. There's a large door to the south.");
            AddChoice("Go north", Buttons.Y, Catacomb40);
            // `unlocked_vampire_lair` must be tested before `found_vampire_lair_key`, because
            // unlocking removes the key flag. Testing the key alone would therefore show the
            // refusal after the door had already been opened.
            if (actions.Contains(Action.unlocked_vampire_lair))
                AddChoice("Go through door", Buttons.A, Catacomb42);
            else if (actions.Contains(Action.found_vampire_lair_key))
                AddChoice("Unlock door", Buttons.A, Catacomb41UnlockDoor, "door_open_2");
            else
                AddChoice("Go through door", Buttons.A, Catacomb41UnlockDoorFail, "padlock_60_mm_lock");
        }

        /// <summary>
        /// Moves the player from holding the key to having the door unlocked. The background is not
        /// changed, so whatever Catacomb41 set stays on screen.
        /// </summary>
        public void Catacomb41UnlockDoor(Object sender, EventArgs args)
        {
            // The key is consumed here, so `found_vampire_lair_key` and `unlocked_vampire_lair`
            // are never both added by this handler. Only one of the first two branches in
            // Catacomb41 can apply afterwards.
            RemoveAction(Action.found_vampire_lair_key);
            AddAction(Action.unlocked_vampire_lair);
            AddText("You put the key in the lock and turn. The large door opens by itself ...");
            // Returning to Catacomb41 rebuilds the room, and with the new flag its door choice
            // becomes "Go through door" leading to Catacomb42.
            AddChoice("Continue", Buttons.A, Catacomb41);
        }

        /// <summary>
        /// Reached only when neither door flag is present. It changes no state, and Continue simply
        /// redraws Catacomb41 with the same refusal choice.
        /// </summary>
        public void Catacomb41UnlockDoorFail(Object sender, EventArgs args)
        {
            AddText("The door is large an impressive; a formidable barrier. Unfortunately, you have nothing to unlock the door with.");
            AddChoice("Continue", Buttons.A, Catacomb41);
        }

        /// <summary>
        /// Plain maze cell in the same column as Catacomb62, so north and south here lead to the
        /// suffixes one below and one above (60 and 62).
        /// </summary>
        public void Catacomb61(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb60);
            AddChoice("Go south", Buttons.A, Catacomb62);
        }

        /// <summary>
        /// Example of the suffix pattern: "Go east" from 02 leads to 12 (first digit +1) and "Go
        /// north" leads to 01 (second digit −1). Catacomb12 links back west to 02.
        /// </summary>
        public void Catacomb02(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go east", Buttons.B, Catacomb12);
            AddChoice("Go north", Buttons.Y, Catacomb01);
        }

        public void Catacomb12(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb02);
            AddChoice("Go east", Buttons.B, Catacomb22);
            AddChoice("Go south", Buttons.A, Catacomb13);
        }

        public void Catacomb22(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb12);
            AddChoice("Go north", Buttons.Y, Catacomb21);
        }

        public void Catacomb32(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb31);
            AddChoice("Go south", Buttons.A, Catacomb33);
        }

        /// <summary>
        /// The lair itself, entered from Catacomb41 once the door is unlocked. Which interaction
        /// sits on Buttons.X depends on whether the serum has been taken. It is "Examine bottle"
        /// first and "Use serum" afterwards, so the ending choices only appear after the bottle has
        /// been picked up.
        /// </summary>
        public void Catacomb42(Object sender, EventArgs args)
        {
            // Uses a texture name passed directly as a string, unlike the maze cells, which use
            // the `catacombsTexture` field.
            UpdateBackground("castle_interior_crypt");
            if (!actions.Contains(Action.found_serum))
            {
                AddText("You are in a large underground room, which is unfurnished other than a blood-red rug and drapes hanging on the walls. In the centre of the room is an open coffin with someone lying inside. There's a bottle standing on a plinth next to it.");
                // The fourth argument `successSound` is the same value ExamineMedicalBox passes to
                // AudioManager.PlaySound. VampireLairTakeBottle itself plays nothing.
                AddChoice("Examine bottle", Buttons.X, VampireLairTakeBottle, successSound);
            }
            else
            {
                AddText("You are in a large underground room, which is unfurnished other than a blood-red rug and drapes handing on the walls. In the centre of the room is an open coffin with someone lying inside.");
                // With the serum held, the bottle text is dropped from the description and X now
                // opens the choice of endings in VampireLairUseSerum.
                AddChoice("Use serum", Buttons.X, VampireLairUseSerum);
            }
            // These three choices are added in both branches, so examining the coffin, leaving
            // north and examining the drapes are always available in the lair.
            AddChoice("Examine coffin", Buttons.B, VampireLairExamineBody);
            AddChoice("Go north", Buttons.Y, Catacomb41);
            AddChoice("Examine drapes and rug", Buttons.A, VampireLairExamineDragesAndRug);
        }

        /// <summary>
        /// Description only. No flag is read or written, and Continue redraws the lair.
        /// </summary>
        public void VampireLairExamineDragesAndRug(Object sender, EventArgs args)
        {
            AddText("The drapes are made of a fine cloth, and have motifs on them showing scenes from hell. The rug is thick and unclean, with a large picture of a chess piece woven into the fabric; a rook.");
            AddChoice("Continue", Buttons.A, Catacomb42);
        }

        /// <summary>
        /// Offers the endings. A vampire player gets three options (cure self, cure aunt, kill) and
        /// a non-vampire gets two (cure aunt, kill). Each group points at its own set of ending
        /// handlers, so the final text differs by `isAVampire`.
        /// </summary>
        public void VampireLairUseSerum(Object sender, EventArgs args)
        {
            if (isAVampire)
            {
                AddText("The bottle has only enough serum for one person. You can either use it to cure yourself of vampirism, use it to cure your aunt back at Highmoor house, or use it to kill the master vampire in the coffin.");
                AddChoice("Cure yourself", Buttons.A, VampireUseSerumOnYourself);
                AddChoice("Cure your aunt", Buttons.X, VampireUseSerumOnAunt);
                // Killing the master vampire needs `found_syringe`. Without it the choice still
                // appears but leads to UseSerumKillMasterVampireNoSyringe, which sends the player
                // back to the lair without ending the game.
                if (!actions.Contains(Action.found_syringe))
                    AddChoice("Kill master vampire", Buttons.B, UseSerumKillMasterVampireNoSyringe);
                else
                    AddChoice("Kill master vampire", Buttons.B, VampireUseSerumKillMasterVampire);
            }
            else
            {
                // The non-vampire branch has no "Cure yourself" choice. X maps to UseSerumOnAunt
                // rather than the vampire variant.
                AddText("The bottle has only enough serum for one person. You can either use it to cure your aunt back at Highmoor house, or use it to kill the master vampire in the coffin.");
                AddChoice("Cure your aunt", Buttons.X, UseSerumOnAunt);
                // Same syringe gate as the vampire branch. The no-syringe handler is shared by
                // both, and only the with-syringe target differs.
                if (!actions.Contains(Action.found_syringe))
                    AddChoice("Kill master vampire", Buttons.B, UseSerumKillMasterVampireNoSyringe);
                else
                    AddChoice("Kill master vampire", Buttons.B, UseSerumKillMasterVampire);
            }
        }

        /// <summary>
        /// Changes no flags, so the serum stays held and the player can leave, fetch the syringe
        /// from Catacomb64 and come back to "Use serum" again.
        /// </summary>
        public void UseSerumKillMasterVampireNoSyringe(Object sender, EventArgs args)
        {
            AddText("The master vampire is soundly asleep and you are afraid of waking him to try and force him to drink. Unfortunately without any means to inject the serum into the vampire, you won't be able to kill him.");
            AddChoice("Continue", Buttons.A, Catacomb42);
        }
        /// <summary>
        /// Ending handler. Each ending follows the same two steps: remove this screen from the
        /// global screen list, then add a scrolling text screen built from the final text, a
        /// texture path and `ScrollingTextScreenFadeTime`. No choice is added, so play in this
        /// screen stops here.
        /// </summary>
        public void VampireUseSerumOnYourself(Object sender, EventArgs args)
        {
            // The screen removes itself before the ending screen is added. The handler keeps
            // running after removal only to build and push the replacement screen.
            GameBase.ptr.RemoveScreen(this);
            String finalText = "You quickly drink the serum, gulping it down. After a moment your body fires with heat and your head is spinning. The vampire blood in your body is starting to clear away. As the dizziness clears a little you look down upon the sleeping master vampire, and a part of you knows he may come to find you one day to exact his revenge. You must get away from this terrible place.\n\nYou leave Transylvania, and vow never to visit Highmoor house again ...";
            // The texture is given here as a "textures/" path, whereas UpdateBackground in the
            // room handlers takes bare names or fields.
            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(finalText, "textures/aeroplane", ScrollingTextScreenFadeTime));
        }

        /// <summary>
        /// Vampire-player ending where the aunt is cured. It uses the same "textures/house2" image
        /// as the non-vampire aunt ending, with different text.
        /// </summary>
        public void VampireUseSerumOnAunt(Object sender, EventArgs args)
        {
            GameBase.ptr.RemoveScreen(this);
            String finalText = "You make your escape with the serum, returning to Highmoor house. You inject your aunt with the serum as she sleeps in her coffin hidden underneath the crypt. You nurse her back to health and after a while she goes on her way ... to live a normal life again.\n\nAs for you ... you now take up residence in Highmoor house to live the life of an immortal ...";
            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(finalText, "textures/house2", ScrollingTextScreenFadeTime));
        }

        /// <summary>
        /// Reached only from the vampire branch when `found_syringe` is present. It is the only
        /// ending here that uses the "textures/castle_outside_close" image.
        /// </summary>
        public void VampireUseSerumKillMasterVampire(Object sender, EventArgs args)
        {
            GameBase.ptr.RemoveScreen(this);
            String finalText = "Using the syringe you found earlier, you inject the master vampire with the serum. His body starts convulsing and soon the serum does its work. As you watch him die you realize that you will now be taking his place as master of the castle ... to live the life of an immortal ...";
            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(finalText, "textures/castle_outside_close", ScrollingTextScreenFadeTime));
        }

        /// <summary>
        /// Non-vampire aunt ending. It is picked by Buttons.X in the else branch of
        /// VampireLairUseSerum.
        /// </summary>
        public void UseSerumOnAunt(Object sender, EventArgs args)
        {
            GameBase.ptr.RemoveScreen(this);
            String finalText = "You return to Highmoor house and use the serum on your aunt. As she begins to recover you congratulate yourself on your act of bravery ... but how long before the master vampire comes to pay a visit?";
            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(finalText, "textures/house2", ScrollingTextScreenFadeTime));
        }

        /// <summary>
        /// Non-vampire kill ending, reached only with `found_syringe`. It shares the house2 image
        /// with both aunt endings.
        /// </summary>
        public void UseSerumKillMasterVampire(Object sender, EventArgs args)
        {
            GameBase.ptr.RemoveScreen(this);
            String finalText = "Using the syringe you found earlier, you inject the master vampire with the serum. His body starts convulsing and soon the serum does its work. As you watch him die you begin to reflect on the sad fate of your aunt, who will continue to live the life of an immortal ...";
            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(finalText, "textures/house2", ScrollingTextScreenFadeTime));
        }

        /// <summary>
        /// Coffin description branches on `isAVampire` only. Both branches return to the lair
        /// without touching any flag.
        /// </summary>
        public void VampireLairExamineBody(Object sender, EventArgs args)
        {
            if (isAVampire)
                AddText("The man in the coffin is wearing a long cape and is soundly asleep. You feel a strange sense of protectiveness towards him ... as though he is one of your own.");
            else
                AddText("The man in the coffin is wearing a long cape and is soundly asleep. It's impossible to tell how old he is, but you can guess that he has been around for a very long time ...");
            AddChoice("Continue", Buttons.A, Catacomb42);
        }

        /// <summary>
        /// Picks up the serum. Catacomb42 offers this handler only while `found_serum` is absent,
        /// so in normal flow the flag is added once.
        /// </summary>
        public void VampireLairTakeBottle(Object sender, EventArgs args)
        {
            // The flag is set before the text is chosen, so it holds whichever description the
            // `isAVampire` test selects. On Continue, Catacomb42 switches Buttons.X to "Use
            // serum".
            AddAction(Action.found_serum);
            if (isAVampire)
                AddText("You examine the bottle, which contains a golden syrupy liquid. You sniff the contents which for some reason smell poisonous to you. This must be the serum you have been looking for!");
            else
                AddText("You examine the bottle, which contains a golden syrupy liquid. This must be the serum you have been looking for!");
            AddChoice("Continue", Buttons.A, Catacomb42);
        }

        /// <summary>
        /// Link example: east goes to 62 (first digit +1) and south to 53 (second digit +1).
        /// Catacomb62 links back west and Catacomb53 back north.
        /// </summary>
        public void Catacomb52(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go east", Buttons.B, Catacomb62);
            AddChoice("Go south", Buttons.A, Catacomb53);
        }

        /// <summary>
        /// Junction with three exits. It is on the route from the entrance to the syringe: north
        /// leads toward Catacomb61 and south toward the dead end at Catacomb64.
        /// </summary>
        public void Catacomb62(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb52);
            AddChoice("Go north", Buttons.Y, Catacomb61);
            AddChoice("Go south", Buttons.A, Catacomb63);
        }

        /// <summary>
        /// Jail room, reached for example by the route 37→36→35→34→24→14→15→16→17→07→06→05→04→03.
        /// The `rescued_brother` flag controls both the description and whether the prisoner
        /// choices exist. "Go south" is always offered.
        /// </summary>
        public void Catacomb03(Object sender, EventArgs args)
        {
            UpdateBackground("jail_cells");
            // The description is built in two parts so the shared opening sentence is written once
            // and the prisoner sentence is appended only before the rescue.
            String text = "There's a number of jail cells here.";
            // This test and the one below use the same flag on purpose. After the rescue the text
            // says the cells are empty and the examine/release choices are gone, so the rescue
            // cannot be repeated.
            if (actions.Contains(Action.rescued_brother))
                text += " They are all empty.";
            else
            {
                text += " You can see someone in one of the cells. He seems very thin and pale.";
            }
            AddText(text);
            if (!actions.Contains(Action.rescued_brother))
            {
                AddChoice("Examine prisoner", Buttons.X, ExamineBrother);
                // Releasing needs `found_lockpick`. Without it the same label leads to
                // ReleaseBrotherFail, which changes nothing. The success sound is attached only to
                // the working choice.
                if (actions.Contains(Action.found_lockpick))
                    AddChoice("Release prisoner", Buttons.B, ReleaseBrother, successSound);
                else
                    AddChoice("Release prisoner", Buttons.B, ReleaseBrotherFail);
            }
            AddChoice("Go south", Buttons.A, Catacomb04);
        }

        /// <summary>
        /// Description only. Continue redraws the jail, and the prisoner choices remain while
        /// `rescued_brother` is absent.
        /// </summary>
        public void ExamineBrother(Object sender, EventArgs args)
        {
            AddText("The man looks terrified of you. You notice a tattoo of an eagle on his arm.");
            AddChoice("Continue", Buttons.A, Catacomb03);
        }

        /// <summary>
        /// No state change, so the player can retry after obtaining the lockpick.
        /// </summary>
        public void ReleaseBrotherFail(Object sender, EventArgs args)
        {
            AddText("You try the lock, but without a key there's no way of opening the cell. The man is cowering, as far away from you as he can get.");
            AddChoice("Continue", Buttons.A, Catacomb03);
        }

        /// <summary>
        /// Completes the rescue. Continue returns to Catacomb03, which now shows the empty cells
        /// and only the south exit.
        /// </summary>
        public void ReleaseBrother(Object sender, EventArgs args)
        {
            // The lockpick is consumed, so Catacomb03 would need a new `found_lockpick` to offer
            // the working release again. The added `rescued_brother` flag also hides the choice
            // for good.
            RemoveAction(Action.found_lockpick);
            AddAction(Action.rescued_brother);
            AddText("The moment you pick the lock and open the cell the man rushes past you to make his escape. Some gratitude! You are now all alone again ...");
            AddChoice("Continue", Buttons.A, Catacomb03);
        }

        /// <summary>
        /// Maze cell in the first-digit-1 column. North goes to 12 and south to 14.
        /// </summary>
        public void Catacomb13(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb12);
            AddChoice("Go south", Buttons.A, Catacomb14);
        }

        /// <summary>
        /// Dead end using `catacombsDeadEndTexture`, which marks the cells that are not junctions.
        /// Its only other exit is north to 32.
        /// </summary>
        public void Catacomb33(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("You are at a dead end. Hanging up against one of the skulls is what appears to be an animal hide.");
            AddChoice("Go north", Buttons.Y, Catacomb32);
            AddChoice("Examine animal hide", Buttons.A, Catacomb33ExaminePelt);
        }

        public void Catacomb33ExaminePelt(Object sender, EventArgs args)
        {
            AddText("The hide seems very odd. It looks like it's the skin and hair of a dog or wolf ... but is as large as a man. What could it be?");
            AddChoice("Continue", Buttons.A, Catacomb33);
        }

        /// <summary>
        /// Dead end whose exit is south to 44, which is also the cell east of 34 on the route from
        /// the entrance.
        /// </summary>
        public void Catacomb43(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("You are in a maze of catacombs, at a dead end. There is a skeleton lying on the floor here.");
            AddChoice("Examine skeleton", Buttons.X, Catacomb43Skeleton);
            AddChoice("Go south", Buttons.A, Catacomb44);
        }

        /// <summary>
        /// Sets the dead-end texture again even though Catacomb43 already did. The examine screens
        /// at 65, 26 and 46 do the same.
        /// </summary>
        public void Catacomb43Skeleton(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("The skeleton is dressed in rags and is holding a map of highmoor house! There is no sign of a struggle so you assume this poor unfortunate person got lost and starved to death. You are obviously not the first person to come to the castle to find the serum.");
            AddChoice("Continue", Buttons.A, Catacomb43);
        }

        public void Catacomb53(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb52);
            AddChoice("Go south", Buttons.A, Catacomb54);
        }

        public void Catacomb63(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb62);
            AddChoice("Go south", Buttons.A, Catacomb64);
        }

        public void Catacomb04(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb03);
            AddChoice("Go south", Buttons.A, Catacomb05);
        }

        /// <summary>
        /// Junction where the route to the jail turns. Coming west from 24, the player goes south
        /// to 15 toward the jail, or north toward 13 and 12.
        /// </summary>
        public void Catacomb14(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go east", Buttons.B, Catacomb24);
            AddChoice("Go north", Buttons.Y, Catacomb13);
            AddChoice("Go south", Buttons.A, Catacomb15);
        }

        public void Catacomb24(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb14);
            AddChoice("Go east", Buttons.B, Catacomb34);
        }

        /// <summary>
        /// First junction after the entrance route (37→36→35→34). West leads toward the jail and
        /// east toward the lair area and the syringe.
        /// </summary>
        public void Catacomb34(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb24);
            AddChoice("Go east", Buttons.B, Catacomb44);
            AddChoice("Go south", Buttons.A, Catacomb35);
        }

        /// <summary>
        /// East from 34 raises the first digit by one (34→44). North leads to the dead end with the
        /// skeleton.
        /// </summary>
        public void Catacomb44(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb34);
            AddChoice("Go east", Buttons.B, Catacomb54);
            AddChoice("Go north", Buttons.Y, Catacomb43);
        }

        /// <summary>
        /// On the syringe route 44→54→53. Going south from here leads to 55 and the paper dead end
        /// beyond it.
        /// </summary>
        public void Catacomb54(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb44);
            AddChoice("Go north", Buttons.Y, Catacomb53);
            AddChoice("Go south", Buttons.A, Catacomb55);
        }

        /// <summary>
        /// Syringe dead end, reached by 37→36→35→34→44→54→53→52→62→63→64. Buttons.A, which means
        /// south elsewhere, is used here for examining the box.
        /// </summary>
        public void Catacomb64(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("You are in the catacombs and have come to a dead end. You see a box on the floor, it has a medical cross on it.");
            AddChoice("Examine box", Buttons.A, ExamineMedicalBox);
            AddChoice("Go north", Buttons.Y, Catacomb63);
        }

        /// <summary>
        /// Hands out the syringe at most once, because `found_syringe` is checked before it is
        /// added. Later visits show only the broken-instruments text. The syringe is what lets
        /// either kill ending in VampireLairUseSerum be reached.
        /// </summary>
        public void ExamineMedicalBox(Object sender, EventArgs args)
        {
            // This screen shows the general catacombs texture. Continue goes back to Catacomb64,
            // which sets the dead-end texture again.
            UpdateBackground(catacombsTexture);
            if (!actions.Contains(Action.found_syringe))
            {
                // The sound is played directly here because the "Examine box" choice in Catacomb64
                // is registered without a sound argument. That lets it play only on the first
                // visit, when the syringe is actually found.
                GameBase.ptr.AudioManager.PlaySound(successSound);
                AddAction(Action.found_syringe);
                AddText("You look inside the box to find various broken medical instruments. You also find a working syringe, which you take.");
            }
            else
            {
                AddText("You look inside the box to find various broken medical instruments.");
            }
            // The same Continue target is used in both branches, so the box room always redraws
            // after examining.
            AddChoice("Continue", Buttons.A, Catacomb64);
        }

        public void Catacomb05(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb04);
            AddChoice("Go south", Buttons.A, Catacomb06);
        }

        public void Catacomb15(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb14);
            AddChoice("Go south", Buttons.A, Catacomb16);
        }

        public void Catacomb35(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb34);
            AddChoice("Go south", Buttons.A, Catacomb36);
        }

        /// <summary>
        /// Junction south of 54. East leads to the paper dead end at 65, and south to 56, which
        /// leads to the rat dead end and to 57.
        /// </summary>
        public void Catacomb55(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go east", Buttons.B, Catacomb65);
            AddChoice("Go north", Buttons.Y, Catacomb54);
            AddChoice("Go south", Buttons.A, Catacomb56);
        }

        /// <summary>
        /// Dead end east of 55. It has a single exit back west and an examine choice on Buttons.A.
        /// </summary>
        public void Catacomb65(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("You are at a dead end. There is a scrap of paper on the floor here.");
            AddChoice("Go west", Buttons.X, Catacomb55);
            AddChoice("Examine paper", Buttons.A, Catacomb65ExaminePaper);
        }

        public void Catacomb65ExaminePaper(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("The paper is a list of all the workmen who helped build the catacombs. All of the names have a line through them. It seems that nobody was left alive to share the secrets of the catacombs.");
            AddChoice("Continue", Buttons.A, Catacomb65);
        }

        public void Catacomb06(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb05);
            AddChoice("Go south", Buttons.A, Catacomb07);
        }

        public void Catacomb16(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go east", Buttons.B, Catacomb26);
            AddChoice("Go north", Buttons.Y, Catacomb15);
            AddChoice("Go south", Buttons.A, Catacomb17);
        }

        /// <summary>
        /// Dead end east of 16, on the jail route. The mirror text depends on `isAVampire`.
        /// </summary>
        public void Catacomb26(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("You are in a maze of catacombs, at a dead end. there is an old mirror hung up on the wall here, nailed in place.");
            AddChoice("Go west", Buttons.X, Catacomb16);
            AddChoice("Examine mirror", Buttons.A, Catacomb26Mirror);
        }
        public void Catacomb26Mirror(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            // The only difference between the two texts is the `isAVampire` branch. No flag is
            // changed, so examining the mirror repeatedly always gives the same result.
            if (isAVampire)
                AddText("You have no reflection in the mirror! Time is running out for you to find the serum as the changes seem to have now accelerated since you arrived at the castle.");
            else
                AddText("You gaze at your bedraggled face in the mirror. You look pale and full of anxiety.");
            AddChoice("Continue", Buttons.A, Catacomb26);
        }

        /// <summary>
        /// First cell north of the entrance. Clearing `savegameLocation` here means it holds
        /// `savegameLocationCatacombs` only after Catacomb37 sets it, until the player steps into
        /// this cell.
        /// </summary>
        public void Catacomb36(Object sender, EventArgs args)
        {
            savegameLocation = String.Empty;
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb35);
            AddChoice("Go south", Buttons.A, Catacomb37);
        }

        /// <summary>
        /// Dead end west of 56. Its single exit is east, and the rat examine returns here.
        /// </summary>
        public void Catacomb46(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("You are in a maze of catacombs. You are at a dead end. There's a dead rat on the floor here.");
            AddChoice("Go east", Buttons.B, Catacomb56);
            AddChoice("Examine rat", Buttons.A, Catacomb46DeadRat);
        }
        public void Catacomb46DeadRat(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsDeadEndTexture);
            AddText("The rat looks as though it hasn't been dead for very long. There are two puncture holes in its body. A light snack, perhaps?");
            AddChoice("Continue", Buttons.A, Catacomb46);
        }

        public void Catacomb56(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb46);
            AddChoice("Go north", Buttons.Y, Catacomb55);
            AddChoice("Go south", Buttons.A, Catacomb57);
        }

        public void Catacomb07(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go east", Buttons.B, Catacomb17);
            AddChoice("Go north", Buttons.Y, Catacomb06);
        }

        public void Catacomb17(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb07);
            AddChoice("Go north", Buttons.Y, Catacomb16);
        }

        /// <summary>
        /// Entrance of the catacombs, and the only handler here that writes the save location,
        /// inventory button and map state. Leaving by Buttons.A hands control to SecondaryHall. "Go
        /// north" starts the maze at 36.
        /// </summary>
        public void Catacomb37(Object sender, EventArgs args)
        {
            // Adding the flag on every visit relies on AddAction accepting repeats, since this
            // runs each time the entrance is shown.
            AddAction(Action.catacombs_visited_before);
            // Paired with Catacomb36, which clears it again. Per these handlers, the value is set
            // only while the entrance room is current.
            savegameLocation = savegameLocationCatacombs;
            AddInventoryButton();
            mapName = String.Empty;
            // Runs together with clearing `mapName`. Both are reset on each arrival at the
            // entrance, before the background and text are shown.
            entityManagerMap.Clear();
            UpdateBackground("castle_interior_crypt_entrance");
            AddText("You are at the entrance to what appears to be a maze of catacombs. The walls are lined with human skulls. Behind you are steps leading back up into the castle hall.");
            AddChoice("Go north", Buttons.Y, Catacomb36);
            AddChoice("Leave catacombs", Buttons.A, SecondaryHall);
        }

        /// <summary>
        /// Cell south of 56. North returns to it and east leads to 67.
        /// </summary>
        public void Catacomb57(Object sender, EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go east", Buttons.B, Catacomb67);
            AddChoice("Go north", Buttons.Y, Catacomb56);
        }
    }
}
