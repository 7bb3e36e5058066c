/*
 * Lays out the ghost ship rooms in the same pattern as the island: each EventHandler prints a
 * description and registers choices leading to neighbouring room methods. The lower deck runs
 * GhostShip22 → GhostShip32 → GhostShip42 → GhostShip52, with steps at GhostShip32 linked to the
 * hatch at GhostShip33. The upper deck has two parallel chains, GhostShip13 through GhostShip53
 * and GhostShip04 through GhostShipStart to GhostShip54, joined at the captain's rooms and the
 * forecastle. Directional choices use X for west, B for east, Y for north and A for south.
 */
using System;
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Game
{
    partial class PirateAdventureGameScreen
    {
        public void GhostShip22(object sender, EventArgs args)
        {
            AddText("You are in the crew quarters. Numerous hammocks are strung up around the room. They don't look much use for sleeping, or any other kind of horizontal activity for that matter.");
            AddChoice("Go west to crew quarters", Buttons.X, new EventHandler(GhostShip12));
            AddChoice("Go east to lower deck steps", Buttons.B, new EventHandler(GhostShip32));
        }

        /// <summary>
        /// The stairs here and the hatch choice in GhostShip33 point at each other, linking the
        /// lower and upper decks.
        /// </summary>
        public void GhostShip32(object sender, EventArgs args)
        {
            AddText("You are in the lower deck. There are steps leading up to the main deck of the ship.");
            AddChoice("Go west to crew quarters", Buttons.X, new EventHandler(GhostShip22));
            AddChoice("Go east to cargo rooms", Buttons.B, new EventHandler(GhostShip42));
            AddChoice("Climb steps to upper deck", Buttons.Y, new EventHandler(GhostShip33));
        }

        public void GhostShip42(object sender, EventArgs args)
        {
            AddText("You are in the stern cargo hold.");
            AddChoice("Go west to cargo rooms", Buttons.X, new EventHandler(GhostShip32));
            AddChoice("Go east to cargo rooms", Buttons.B, new EventHandler(GhostShip52));
        }

        public void GhostShip52(object sender, EventArgs args)
        {
            AddText("You are in the stern cargo hold.");
            AddChoice("Go west to cargo hold", Buttons.X, new EventHandler(GhostShip42));
            AddChoice("GhostShip", Buttons.Y, new EventHandler(GhostShip51));
        }

        /// <summary>
        /// One of the two captain's rooms that join the upper chains: south leads to GhostShip04 on
        /// the other chain.
        /// </summary>
        public void GhostShip03(object sender, EventArgs args)
        {
            AddText("You are in the captain's bedroom. There's a small bunk here. The captain was the only crew member who had a bed to sleep on.");
            AddChoice("Go east onto poop deck", Buttons.B, new EventHandler(GhostShip13));
            AddChoice("Go south to captain's cabin", Buttons.A, new EventHandler(GhostShip04));
        }
        

        /// <summary>
        /// poopDeckSound plays on every entry, including each return from neighbouring rooms.
        /// </summary>
        public void GhostShip13(object sender, EventArgs args)
        {
            GameBase.ptr.AudioManager.PlaySound(poopDeckSound);
            AddText("You are on the poop deck of the ship, just outside the captain's cabin.");
            AddChoice("Enter captain's cabin", Buttons.X, new EventHandler(GhostShip03));
            AddChoice("Go east to quarter deck", Buttons.B, new EventHandler(GhostShip23));
        }

        public void GhostShip23(object sender, EventArgs args)
        {
            AddText("You are on the quarter deck of the ship");
            AddChoice("Go west to poop deck", Buttons.X, new EventHandler(GhostShip13));
            AddChoice("Go east to the main deck", Buttons.B, new EventHandler(GhostShip33));
        }

        public void GhostShip33(object sender, EventArgs args)
        {
            AddText("You are on the main deck of the ship. There is a hatch here with steps leading down into the lower decks.");
            AddChoice("Go west to quarter deck", Buttons.X, new EventHandler(GhostShip23));
            AddChoice("Go east along main deck", Buttons.B, new EventHandler(GhostShip43));
            AddChoice("Descend steps into lower decks", Buttons.A, new EventHandler(GhostShip32));
        }

        public void GhostShip43(object sender, EventArgs args)
        {
            AddText("You are on the main deck of the ship. There are several small cannons here pointed out to sea.");
            AddChoice("Go along main deck", Buttons.X, new EventHandler(GhostShip33));
            AddChoice("Go east to forecastle deck", Buttons.B, new EventHandler(GhostShip53));
        }

        /// <summary>
        /// Forecastle end of the first upper chain; south crosses to GhostShip54 on the other
        /// chain.
        /// </summary>
        public void GhostShip53(object sender, EventArgs args)
        {
            AddText("You are on the forecastle deck of the ship.");
            AddChoice("Go west to main deck", Buttons.X, new EventHandler(GhostShip43));
            AddChoice("Go south to forecastle deck", Buttons.A, new EventHandler(GhostShip54));
        }

        public void GhostShip04(object sender, EventArgs args)
        {
            AddText("You are in the captains cabin. There's a desk here with a map laid across it and a globe.");
            AddChoice("Go east to poop deck", Buttons.B, new EventHandler(GhostShip14));
            AddChoice("Go north to captain's sleeping room", Buttons.Y, new EventHandler(GhostShip03));
        }
        /// <summary>
        /// Assigns battleEnemy to GhostShip1 on every entry; GhostShip44 assigns GhostShip2, so the
        /// value reflects whichever of the two rooms was entered last.
        /// </summary>
        public void GhostShip14(object sender, EventArgs args)
        {
            battleEnemy = BattleEnemy.GhostShip1;
            AddText("You are on the poop deck of the ship. Aptly named as, with the rest of the ship, years of drifting on the open sea have left it covered with seagull droppings.");
            AddChoice("Go west to captain's cabin", Buttons.X, new EventHandler(GhostShip04));
            AddChoice("Go east to quarter deck", Buttons.B, new EventHandler(GhostShip24));
        }

        /// <summary>
        /// Sets gameLocation to PirateAdventureLocation.Max, as GhostShip44 does, and leads east to
        /// GhostShipStart.
        /// </summary>
        public void GhostShip24(object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            AddText("You're on the quarter deck of the ship.");
            AddChoice("Go west to poop deck", Buttons.X, new EventHandler(GhostShip14));
            AddChoice("Go east to main deck", Buttons.B, new EventHandler(GhostShipStart));
        }

        /// <summary>
        /// Sets both gameLocation and battleEnemy on every entry before offering the way back to
        /// GhostShipStart or on to the forecastle.
        /// </summary>
        public void GhostShip44(object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            battleEnemy = BattleEnemy.GhostShip2;
            AddText("You are on the main deck of the ship");
            AddChoice("Go west to main deck", Buttons.X, new EventHandler(GhostShipStart));
            AddChoice("Go east to forecastle deck", Buttons.B, new EventHandler(GhostShip54));
        }

        public void GhostShip54(object sender, EventArgs args)
        {
            AddText("You are on the forecastle deck");
            AddChoice("Go west to main deck", Buttons.X, new EventHandler(GhostShip44));
            AddChoice("Go north to forecastle deck", Buttons.Y, new EventHandler(GhostShip53));
        }
    }
}
