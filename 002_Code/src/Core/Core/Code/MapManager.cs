using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    /// <summary>
    /// The maps of one battle, the player who walks them and the camera that follows the player.
    /// </summary>
    public class MapManager
    {
        public enum State
        {
            InProgress,
            Empty,          // a new, empty map: the battle never ends by itself
            PlayerExited,   // the player left through a map exit ("Exit level")
            PlayerDead,
            Lose,           // the player quit the level from the menu
        }

        public State state = State.InProgress;

        private const string playerKey = "player";

        private Campaign campaign;
        private GenericContainer<string, Map> maps = new GenericContainer<string, Map>();
        private Vector2 drawOffset = Vector2.Zero;

        public Map CurrentMap { get; private set; }
        public Vector2 DrawOffset
        {
            get { return drawOffset; }
        }
        public Variant Scale { get; private set; }
        public EntityPointer PlayerPointer { get; private set; }
        public Entity Player
        {
            get { return PlayerPointer.e; }
        }
        public PathFinder PathFinder { get; private set; }

        public MapManager(Campaign _campaign)
        {
            campaign = _campaign;
            Scale = new Variant(1.0f);
            PlayerPointer = new EntityPointer(null);
            PathFinder = new PathFinder(this);
        }

        public bool IsEditor()
        {
            return false; // no map editor is built into the games
        }

        public void Add(string name, Map map)
        {
            maps.Set(name, map);
        }

        public bool ContainsKey(string name)
        {
            return maps.ContainsKey(name);
        }

        public void LoadContent()
        {
            // each map loads its own content when it is set (OnSetMap)
        }

        public void InitPlayer()
        {
            Entity player = EntityFactory.Create(playerKey, Vector2.Zero, 0.0f, Vector2.Zero);
            player.Add(new WeaponsComponent(player));
            player.SetSpeed(player.Speed); // Map.HandleInput steers the player with SetDirection

            // the weapons bought for the campaign, and the ammo bought for them
            foreach (KeyValuePair<string, VariantContainer> kvp in (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB))
            {
                if (kvp.Key.StartsWith("weapon_") && campaign.variants.GetBool("purchased_" + kvp.Key))
                {
                    player.AddWeapon(kvp.Key);
                    Variant inventory = campaign.variants.Get("inventory_" + kvp.Value.GetString("ammo_key"));
                    if (inventory != null)
                    {
                        player.AddAmmo(inventory.GetInt());
                        inventory.Set(0);
                    }
                }
            }

            PlayerPointer.e = player;
        }

        public void OnSetMap(string name)
        {
            if (CurrentMap != null)
                CurrentMap.OnLeavingMap();

            // current before its entities are made, so that they start hidden under the shroud
            CurrentMap = maps.Get(name);

            Point start = Map.playerMapPositionInNewMap;
            if (start == Map.INVALID_MAP_POSITION && CurrentMap.MapAccessPoints.Count > 0)
                start = CurrentMap.MapAccessPoints[0].destinationMapPosition;
            Map.playerMapPositionInNewMap = Map.INVALID_MAP_POSITION;

            Player.Position = CurrentMap.MapToWorld(start, true);
            CurrentMap.LoadContent(PlayerPointer);

            List<Point> positionsToReveal = CurrentMap.GetPositionsToReveal(start);
            if (positionsToReveal != null)
                CurrentMap.RevealTiles(positionsToReveal, start, Map.NO_SHROUD);

            UpdateDrawOffset();
        }

        public void OnLeave()
        {
            if (CurrentMap != null)
            {
                CurrentMap.OnLeavingMap();
                CurrentMap.ClearEntities();
                CurrentMap = null;
            }
        }

        public void Update(GameTime gameTime)
        {
            if (CurrentMap == null)
                return;

            CurrentMap.Update(gameTime);

            if (State.InProgress == state)
            {
                if (!Player.isAlive())
                {
                    state = State.PlayerDead;
                }
                else if (Map.mapToLoad != "")
                {// the player chose "Exit level" on a map exit: the battle is over, no other map is loaded
                    state = State.PlayerExited;
                    Map.mapToLoad = "";
                    Map.playerMapPositionInNewMap = Map.INVALID_MAP_POSITION;
                }
            }

            UpdateDrawOffset();
        }

        private void UpdateDrawOffset()
        {
            float scale = Scale.GetFloat();
            Rectangle bounds = CurrentMap.GetFullBounds();
            drawOffset.X = MathHelper.Clamp(Player.Position.X * scale - Resolution.WidthHalf, 0, Math.Max(0, bounds.Width * scale - Resolution.Width));
            drawOffset.Y = MathHelper.Clamp(Player.Position.Y * scale - Resolution.HeightHalf, 0, Math.Max(0, bounds.Height * scale - Resolution.Height));
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (CurrentMap == null)
                return;

            // the tiles under the screen, plus a margin for the walls, which overlap their neighbours
            int tileSize = (int)(Map.MapTileSize * Scale.GetFloat());
            Point startTile = Temp.Point((int)(drawOffset.X / tileSize) - 1, (int)(drawOffset.Y / tileSize) - 1);
            Point numTiles = Temp.Point(Resolution.Width / tileSize + 3, Resolution.Height / tileSize + 3);
            CurrentMap.Draw(spriteBatch, startTile, numTiles);
        }

        public bool HandleInput(InputState input)
        {
            // once the battle is over, input goes to the screen's result message
            if (CurrentMap == null || (State.InProgress != state && State.Empty != state))
                return false;

            return CurrentMap.HandleInput(input);
        }
    }
}
