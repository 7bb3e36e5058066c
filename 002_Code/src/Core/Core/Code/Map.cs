/*
 * Keeps one level as a tile grid stored in per-layer integer lists indexed by x + y * NumTilesX,
 * along with serialized start data for entities, exits and cached reveal regions; fields marked
 * ContentSerializerIgnore hold runtime state only. LoadContent turns the start data into entities
 * spread over typed entity managers, works out wall shapes from neighbouring tiles and sets up the
 * minimap. Each frame, Update runs the floating prompt button, the entity managers, the check for
 * an interactable entity and the shroud fade, and Draw renders floors, walls, entities, minimap
 * and prompt in that order. OnSaveMap flood-fills from each door side and map entrance to cache
 * which tiles a trigger tile reveals, and the door and exit prompts use that cache when the player
 * steps onto a trigger. Line-of-sight helpers count obstacle tiles along a Bresenham line to rate
 * how aware AI entities are of targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace _Core
{
    /// <summary>
    /// Update and HandleInput are the per-frame entry points; both dereference playerPointer, so
    /// LoadContent must run first.
    /// </summary>
    public class Map : IUpdateable, iInputHandler
    {
        #region Member Variables

        [ContentSerializerAttribute]
        private string name = "";
        /// <summary>
        /// Grid width in tiles; every layer list holds NumTilesX * NumTilesY entries.
        /// </summary>
        [ContentSerializerAttribute]
        private int numTilesX;
        [ContentSerializerAttribute]
        private int numTilesY;
        /// <summary>
        /// One list per MapLayer, selected by casting the enum to int, each flattened row by row:
        /// on a 20-wide map, tile (3,2) sits at index 3 + 2 * 20 = 43.
        /// </summary>
        [ContentSerializerAttribute]
        List<List<int>> layers = new List<List<int>>();
        /// <summary>
        /// Each container carries key, world position, tile position and rotation (AddEntities also
        /// reads origin). OnSaveMap treats keys starting with "door" and the key "map_access"
        /// specially, and AddEntities makes keys starting with "zombie" enemies.
        /// </summary>
        [ContentSerializer]
        public List<VariantContainer> entityStartPositions = new List<VariantContainer>();
        /// <summary>
        /// Indexed by (int)EntityManagerTypes; ResetEntityManagers fills it with one manager per
        /// enum value below Max, so indexing fails before that has run.
        /// </summary>
        [ContentSerializerIgnore]
        private EntityManagerContainer entityManagers = new EntityManagerContainer();
        /// <summary>
        /// Assigned in LoadContent; drawing, input and interaction code all go through
        /// playerPointer.e.
        /// </summary>
        [ContentSerializerIgnore]
        private EntityPointer playerPointer;
       
        /// <summary>
        /// Rebuilt from entityStartPositions by OnSaveMap and serialized with the map.
        /// </summary>
        [ContentSerializerAttribute]
        private List<MapAccess> mapAccessPoints = new List<MapAccess>();
        /// <summary>
        /// Each entry pairs a region of tiles with the trigger tiles that reveal it; entries are
        /// built in OnSaveMap and used up as doors open.
        /// </summary>
        [ContentSerializerAttribute]
        public List<CachedPositionsToReveal> cachedPositionsToReveal = new List<CachedPositionsToReveal>();

        /// <summary>
        /// Last tile UpdatePlayerCollisions handled, so the per-tile lookups run only when the
        /// player crosses into a new tile.
        /// </summary>
        [ContentSerializerIgnore]
        private Point previousPlayerMapTilePosition;

        /// <summary>
        /// Set by DrawMap on every draw; after that call numTilesToDraw holds the exclusive end
        /// tile, not a count.
        /// </summary>
        [ContentSerializerIgnore]
        private Point startTilePos;
        [ContentSerializerIgnore]
        private Point numTilesToDraw;
        [ContentSerializerIgnore]
        private Vector2 interactionPosition = Vector2.Zero;
        /// <summary>
        /// Results of the tile-entry lookups, read by UpdateEntityFloatingUIButton and the button
        /// event handlers.
        /// </summary>
        [ContentSerializerIgnore]
        private CachedPositionsToReveal cachedPositionsToRevealOnPlayerTile;
        [ContentSerializerIgnore]
        private MapAccess mapAccessOnPlayerTile;
        /// <summary>
        /// Buffer reused across line-of-sight queries so each call does not allocate a new list.
        /// </summary>
        [ContentSerializerIgnore]
        private List<Point> pointsDirty = new List<Point>();

        /// <summary>
        /// Static, so it outlives this instance; OnExitLevelEvent writes the destination map name
        /// here.
        /// </summary>
        [ContentSerializerIgnore]
        public static string mapToLoad = "";
        [ContentSerializerIgnore]
        private SpriteSheet spriteSheetDefault;

        /// <summary>
        /// Wall sprites are drawn at 100 pixels against a 76-pixel tile; GetscreenBounds identifies
        /// a wall request by tileSize equal to this value.
        /// </summary>
        [ContentSerializerIgnore]
        private const int wallSize = 100;
        /// <summary>
        /// World pixels per tile; the half (38) and quarter (19) below use integer division and are
        /// computed once from the starting value.
        /// </summary>
        [ContentSerializerIgnore]
        public static int MapTileSize = 76;
        [ContentSerializerIgnore]
        public static int MapTileSizeHalf = MapTileSize / 2;
        [ContentSerializerIgnore]
        public static int MapTileSizeQuarter = MapTileSize / 4;
        public static Point INVALID_MAP_POSITION = new Point(-1, -1);
        /// <summary>
        /// Marks "no wall" in the WallTile layer and is also the value MapElement returns for any
        /// off-map tile.
        /// </summary>
        public static int NULL_LAYER = -1;
        /// <summary>
        /// Shroud values run from SHROUDED (0, hidden) to NO_SHROUD (100, fully drawn); a revealed
        /// tile starts at SHROUD_STEP and UpdateShroud adds one per update, so it takes 99 updates
        /// to reach 100.
        /// </summary>
        public static int SHROUDED = 0;
        public static int NO_SHROUD = 100;
        public static int SHROUD_STEP = 1;

        /// <summary>
        /// True while some tile is partway through fading in; UpdateShroud clears it and sets it
        /// again as long as any tile is still between 0 and 100.
        /// </summary>
        [ContentSerializerIgnore]
        private bool updateShroud;

        /// <summary>
        /// Static destination tile for the player in the next map; the constructor and
        /// OnExitLevelEvent write it.
        /// </summary>
        public static Point playerMapPositionInNewMap = INVALID_MAP_POSITION;

        [ContentSerializerIgnore]
        private Texture2D miniMapTexture;
        /// <summary>
        /// Replaced with 5 in InitMiniMap, which makes 40 cells * 5 pixels fill the 200-pixel
        /// minimap square.
        /// </summary>
        [ContentSerializerIgnore]
        private int miniMapTextureSize = 2;
        [ContentSerializerIgnore]
        private const int miniMapNumTilesToDraw = 40;
        [ContentSerializerIgnore]
        private Rectangle minimapDestRectangle;
        [ContentSerializerIgnore]
        private Rectangle miniMapCellDestRectangle;

        /// <summary>
        /// Returns the live list, so removals made through it (as in
        /// DeleteStartEntitiesAtTilePosition) change the map's own data.
        /// </summary>
        [ContentSerializerIgnore]
        public List<MapAccess> MapAccessPoints
        {
            get { return mapAccessPoints; }
        }

        /// <summary>
        /// Recomputed from scratch on every Update by UpdateEntityInteractive.
        /// </summary>
        [ContentSerializerIgnore]
        private Entity entityInteractive;
        /// <summary>
        /// The single prompt button used for door, exit, ally and loot actions; it is created in
        /// LoadContent.
        /// </summary>
        [ContentSerializerIgnore]
        private UIButtonInputHandler entityFloatingUIButton;



        [ContentSerializerIgnore]
        public string Name
        {
            get { return name; }
        }
        [ContentSerializerIgnore]
        public int NumTilesX
        {
            get { return numTilesX; }
            set { numTilesX = value; }
        }
        [ContentSerializerIgnore]
        public int NumTilesY
        {
            get { return numTilesY; }
            set { numTilesY = value; }
        }
        [ContentSerializerIgnore]
        public List<List<int>> Layers
        {
            get { return layers; }
            set { layers = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Used by the content deserializer; entity managers stay empty until AddEntities runs from
        /// LoadContent.
        /// </summary>
        public Map()
        {
        }

        /// <summary>
        /// Builds a blank editable map whose border is wall and whose single start entry is a
        /// map_access at tile (2,2).
        /// </summary>
        public Map(string _name, int _numTilesX, int _numTilesY)
        {
            name = _name;

            numTilesX = _numTilesX;
            numTilesY = _numTilesY;

            // Four layers are created, each filled with NULL_LAYER.
            for (int i = 0; i < 4; ++i)
            {
                List<int> layer = new List<int>();
                for (int y = 0; y < NumTilesX * NumTilesY; ++y)
                    layer.Add(NULL_LAYER);
                layers.Add(layer);
            }

            // The floor and obstacle layers must be zeroed before the walls are placed, because
            // each wall write through SetMapElement sets that tile's Obstacle value to 1 and a
            // later zeroing would wipe it.
            SetMapElements(MapLayer.FloorTile, 0);
            SetMapElements(MapLayer.Obstacle, 0);

            // top/bottom edges
            for (int x = 0; x < NumTilesX; ++x)
            {
                // Places the border ring using Surrounded as a placeholder shape: on a 5x4 map
                // this is rows 0 and 3 plus columns 0 and 4.
                SetMapElement(MapLayer.WallTile, (int)WallType.Surrounded, x, 0);
                SetMapElement(MapLayer.WallTile, (int)WallType.Surrounded, x, NumTilesY - 1);
            }
            // left/right edges
            for (int y = 0; y < NumTilesY; ++y)
            {
                SetMapElement(MapLayer.WallTile, (int)WallType.Surrounded, 0, y);
                SetMapElement(MapLayer.WallTile, (int)WallType.Surrounded, NumTilesX - 1, y);
            }
            // Has to come before SetMapWallTileElements, because GetWallTile calls IsDoor, which
            // indexes the Door entity manager.
            ResetEntityManagers();
            // Replaces the placeholder shapes with ones worked out from each tile's neighbours.
            SetMapWallTileElements();

            Point playerPosition = Temp.Point(2, 2);
            // Centre of tile (2,2) in world space: 2 * 76 + 38 = 190 on each axis.
            Vector2 playerWorldPosition = Temp.Vector2(playerPosition.X * MapTileSize + MapTileSizeHalf, playerPosition.Y * MapTileSize + MapTileSizeHalf);
            Point exitTilePos = Temp.Point(playerPosition.X + 1, playerPosition.Y);

            VariantContainer playerMapAccessVariants = new VariantContainer();
            playerMapAccessVariants.Set(VariantCommonNames.key, new Variant("map_access"));
            playerMapAccessVariants.Set(VariantCommonNames.position, new Variant(playerWorldPosition));
            playerMapAccessVariants.Set(VariantCommonNames.positionTile, new Variant(playerPosition));
            playerMapAccessVariants.Set(VariantCommonNames.rotation, new Variant(0.0f));
            // OnSaveMap turns this entry into a MapAccess whose exit is tile (2,2) and whose
            // destination is one tile east, (3,2).
            entityStartPositions.Add(playerMapAccessVariants);
            playerMapPositionInNewMap = exitTilePos;
            // Every tile starts at SHROUD_STEP rather than SHROUDED, so with updateShroud set the
            // whole new map fades in.
            SetMapElements(MapLayer.Shroud, SHROUD_STEP);
            updateShroud = true;
        }

        #endregion

        #region Content

        /// <summary>
        /// Order matters here: the player pointer is needed by AddEntities, and door entities must
        /// exist before wall shapes are recomputed, because GetWallTile joins walls to neighbouring
        /// doors.
        /// </summary>
        public void LoadContent(EntityPointer _playerPointer)
        {
            SpriteSheetDB spriteSheetDB = GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB;
            spriteSheetDefault = spriteSheetDB.Get("default");

            playerPointer = _playerPointer;
            entityFloatingUIButton = new UIButtonInputHandler(FontType.Small);
            AddEntities();
            SetMapWallTileElements();
            InitMiniMap();
        }

        public void UnloadContent()
        {
        }

        #endregion

        #region Entities

        public void ClearEntities()
        {
            entityManagers.Clear();
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Advances every tile whose shroud is strictly between SHROUDED and NO_SHROUD by one step
        /// (for example 50 becomes 51) and stops scanning the grid once no tile is left mid-fade.
        /// </summary>
        private void UpdateShroud(GameTime gameTime)
        {
            if (updateShroud)
            {
                updateShroud = false;

                for (int x = 0; x < NumTilesX; ++x)
                {
                    for (int y = 0; y < NumTilesY; ++y)
                    {
                        int layerElement = MapElement(MapLayer.Shroud, x, y);

                        if (SHROUDED != layerElement && NO_SHROUD != layerElement)
                        {
                            SetMapElement(MapLayer.Shroud, layerElement + SHROUD_STEP, x, y);
                            updateShroud = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The prompt button is updated from the previous frame's interaction state, and the
        /// interactable entity is recomputed only after the entities have moved.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            UpdateEntityFloatingUIButton(gameTime);
            entityManagers.Update(gameTime);
            UpdateEntityInteractive();
            UpdateShroud(gameTime);
        }


        #endregion

        #region Draw Methods

        /// <summary>
        /// The draw order sets the layering: floor and walls first, then entities, the map name
        /// text, the minimap and the prompt button on top.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Point startTileToDraw, Point numTilesToDraw)
        {
            DrawMap(spriteBatch, startTileToDraw, numTilesToDraw);
            entityManagers.Draw(spriteBatch);
            spriteBatch.DrawString(GameBase.ptr.FontManager.Get(FontType.Small), "Map: " + Name, Temp.Vector2(10, 150), Color.Black);
            DrawMiniMap(spriteBatch);
            entityFloatingUIButton.Draw(spriteBatch);
            DrawSquad(spriteBatch);
        }
        private void DrawSquad(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Places a 200x200 minimap at the top right, inset by the safe area, built from 5-pixel
        /// cells.
        /// </summary>
        private void InitMiniMap()
        {
            minimapDestRectangle.X = Resolution.Width - (200 + Resolution.SafeAreaXOffset);
            minimapDestRectangle.Y = Resolution.SafeAreaYOffset;
            minimapDestRectangle.Width = 200;
            minimapDestRectangle.Height = 200;
            miniMapTextureSize = 5;
            miniMapCellDestRectangle.Width = miniMapTextureSize;
            miniMapCellDestRectangle.Height = miniMapTextureSize;
            // A plain white texture, so the tint passed to spriteBatch.Draw alone decides each
            // cell's colour.
            miniMapTexture = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, miniMapTextureSize, miniMapTextureSize, Color.White);
        }

        /// <summary>
        /// x and y are minimap cell indices, not map tiles: cell (3,4) is drawn 15 pixels right of
        /// and 20 pixels below the minimap's corner, at half opacity.
        /// </summary>
        private void DrawMiniMapCell(SpriteBatch spriteBatch, int x, int y, Color color)
        {
            miniMapCellDestRectangle.X = minimapDestRectangle.X + x * miniMapTextureSize;
            miniMapCellDestRectangle.Y = minimapDestRectangle.Y + y * miniMapTextureSize;
            spriteBatch.Draw(miniMapTexture, miniMapCellDestRectangle, color * 0.5f);
        }

        /// <summary>
        /// The minimap is centred on the player's current tile.
        /// </summary>
        private Point GetMiniMapAnchorPosition()
        {
            return playerPointer.e.PositionTile;
        }
        /// <summary>
        /// The window is inclusive at both ends, running from anchor - 20 to anchor + 20 on each
        /// axis.
        /// </summary>
        private bool PositionInMiniMap(Point p)
        {
            Point miniMapAnchor = GetMiniMapAnchorPosition();

            if (p.X >= miniMapAnchor.X - miniMapNumTilesToDraw / 2 && p.X <= miniMapAnchor.X + miniMapNumTilesToDraw / 2 &&
                p.Y >= miniMapAnchor.Y - miniMapNumTilesToDraw / 2 && p.Y <= miniMapAnchor.Y + miniMapNumTilesToDraw / 2)
                return true;

            return false;
        }
        private void DrawMiniMap(SpriteBatch spriteBatch)
        {
            Point miniMapAnchor = GetMiniMapAnchorPosition();

            int x;
            int y;
            Color color;

                // Obstacle bit 1 marks solid tiles; this same bit is tested as mask 1 throughout
                // the class.
                const int wallMask = 1;

                for (int i = 0; i < miniMapNumTilesToDraw; ++i)
                {
                    for (int j = 0; j < miniMapNumTilesToDraw; ++j)
                    {//draw floor
                        // Maps minimap cell i to a map column: with the player at column 30, cell
                        // 0 is column 10 and cell 39 is column 49.
                        x = i + miniMapAnchor.X - miniMapNumTilesToDraw / 2;
                        y = j + miniMapAnchor.Y - miniMapNumTilesToDraw / 2;
                        // Off-map, shrouded and solid tiles all show black; only open, revealed
                        // tiles show gray.
                        color = (InMap(x, y) && IsRevealed(x, y) && !IsObstacle(x, y, wallMask)) ? Color.Gray : Color.Black;

                        DrawMiniMapCell(spriteBatch, i , j, color);
                    }
                }
                // Entities are drawn after the floor cells so they sit on top; allies are drawn
                // last, so blue covers red or yellow on a shared cell.
                DrawMiniMapEntities(spriteBatch, EntityManagerTypes.Collideable, Color.Yellow);
                DrawMiniMapEntities(spriteBatch, EntityManagerTypes.Enemies, Color.Red);
                DrawMiniMapEntities(spriteBatch, EntityManagerTypes.Allies, Color.Blue);
        }

        private void DrawMiniMapEntities(SpriteBatch spriteBatch, EntityManagerTypes type, Color color)
        {
            Point miniMapAnchor = GetMiniMapAnchorPosition();
            // Moves the anchor to the minimap's top-left tile so that a tile minus the anchor
            // gives the cell index.
            miniMapAnchor.X -= miniMapNumTilesToDraw / 2;
            miniMapAnchor.Y -= miniMapNumTilesToDraw / 2;

            EntityManager entityManager = entityManagers[(int)type];
            Point relPos;
            foreach (Entity e in entityManager)
            {
                // Entities on hidden tiles are left off the minimap.
                if (PositionInMiniMap(e.PositionTile) && SHROUDED != MapElement(MapLayer.Shroud, e.PositionTile.X, e.PositionTile.Y))
                {//draw entity
                    relPos.X = e.PositionTile.X - miniMapAnchor.X;
                    relPos.Y = e.PositionTile.Y - miniMapAnchor.Y;
                    DrawMiniMapCell(spriteBatch, relPos.X, relPos.Y, color);
                }
            }
        }

        /// <summary>
        /// Turns the count into an exclusive end tile: start (10,5) with count (20,12) loops x over
        /// 10..29 and y over 5..16.
        /// </summary>
        private void DrawMap(SpriteBatch spriteBatch, Point _startTileToDraw, Point _numTilesToDraw)
        {
            startTilePos = _startTileToDraw;
            numTilesToDraw = _numTilesToDraw;

            numTilesToDraw.X += startTilePos.X;
            numTilesToDraw.Y += startTilePos.Y;

            DrawMapFloorTiles(spriteBatch);
            DrawWalls(spriteBatch);
        }

        private void DrawMapFloorTiles(SpriteBatch spriteBatch)
        {
            Color color;
            for (int x = startTilePos.X; x < numTilesToDraw.X; ++x)
            {
                for (int y = startTilePos.Y; y < numTilesToDraw.Y; ++y)
                {
                    if (InMap(x, y))
                    {
                        // Checkerboard tint: tiles where x + y is odd are gray and the rest dark
                        // gray; the floor layer value picks the sprite.
                        color = ((x + y) % 2 == 1) ? Color.Gray : Color.DarkGray;
                        DrawMapFloorTile(spriteBatch, x, y, color, MapElement(MapLayer.FloorTile, x, y));
                    }
                }
            }
        }

        /// <summary>
        /// True for the straight and end-piece shapes, which DrawWalls draws in its first pass.
        /// </summary>
        private bool IsWallTileLine(WallType tile)
        {
            return WallType.North == tile || WallType.South == tile || WallType.East == tile || WallType.West == tile || WallType.NorthSouth == tile || WallType.EastWest == tile;
        }

        /// <summary>
        /// Two passes: straight and end pieces first, then corners, junctions, crosses and solid
        /// blocks, so the oversized 100-pixel sprites of joints are drawn over the straight runs
        /// next to them.
        /// </summary>
        private void DrawWalls(SpriteBatch spriteBatch)
        {
            for (int x = startTilePos.X; x < numTilesToDraw.X; ++x)
            {
                for (int y = startTilePos.Y; y < numTilesToDraw.Y; ++y)
                {//draw line walls before end pieces
                    WallType wallTile = (WallType)MapElement(MapLayer.WallTile, x, y);
                    // IsWall is false for off-map tiles, because MapElement returns NULL_LAYER
                    // there.
                    if (IsWallTileLine(wallTile) && IsWall(x, y))
                    {
                        DrawObstacle(spriteBatch, x, y, Color.White, wallTile);
                    }
                }
            }

            for (int x = startTilePos.X; x < numTilesToDraw.X; ++x)
            {
                for (int y = startTilePos.Y; y < numTilesToDraw.Y; ++y)
                {
                    WallType wallTile = (WallType)MapElement(MapLayer.WallTile, x, y);
                    if (!IsWallTileLine(wallTile) && IsWall(x, y))
                    {
                        DrawObstacle(spriteBatch, x, y, Color.White, wallTile);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites every tile's shape from whether its neighbours are walls or doors; each write
        /// also resets that tile's Obstacle value through SetMapElement.
        /// </summary>
        public void SetMapWallTileElements()
        {
            for (int x = 0; x < NumTilesX; ++x)
            {
                for (int y = 0; y < NumTilesY; ++y)
                {
                    SetMapElement(MapLayer.WallTile, (int)GetWallTile(x, y), x, y);
                }
            }
        }

        /// <summary>
        /// Floor tiles that are off screen or still shrouded are skipped, and the shroud value
        /// doubles as opacity; the top-left origin lines the sprite up with the tile's corner.
        /// </summary>
        public void DrawMapFloorTile(SpriteBatch spriteBatch, int x, int y, Color color, int layerIndex)
        {
            Rectangle destBounds = GetscreenBounds(x, y, MapTileSize);

            if (!SpatialHelper.IsOnScreen(destBounds) || !IsRevealed(x, y))
                return;

            // The layer value picks the sprite name, so value 0 draws "floor_0".
            string squareAssetKey = "floor_" + layerIndex.ToString();
            Rectangle sourceRectangle = spriteSheetDefault.SourceRectangle(squareAssetKey);
            Vector2 origin = Temp.Vector2(0, 0);
            spriteBatch.Draw(spriteSheetDefault.Texture, destBounds, sourceRectangle, color * TileAlpha(x, y), 0, origin, SpriteEffects.None, 0);
        }

        /// <summary>
        /// A wall is drawn at wall size with its origin at the sprite's centre, so the rotation
        /// from WallTileTexture turns the piece in place; shapes that have no texture draw nothing.
        /// </summary>
        public void DrawObstacle(SpriteBatch spriteBatch, int x, int y, Color color, WallType tile)
        {
            Rectangle destBounds = GetscreenBounds(x, y, wallSize);

            string squareAssetKey = "";
            float rotation = 0.0f;
            WallTileTexture(tile, out squareAssetKey, out rotation);

            if (squareAssetKey.Length > 0)
            {
                Rectangle sourceRectangle = spriteSheetDefault.SourceRectangle(squareAssetKey);
                Vector2 origin = Temp.Vector2(sourceRectangle.Width / 2, sourceRectangle.Height / 2);
                spriteBatch.Draw(spriteSheetDefault.Texture, destBounds, sourceRectangle, color * TileAlpha(x, y), rotation, origin, SpriteEffects.None, 0);
            }
        }

        private void DrawWallShadows(SpriteBatch spriteBatch)
        {
            int quadHalf = MapTileSizeHalf;
            int obstacletMask = 1;
            for (int x = startTilePos.X; x < numTilesToDraw.X; ++x)
            {
                for (int y = startTilePos.Y; y < numTilesToDraw.Y; ++y)
                {//draw line walls before end pieces
                    if (IsObstacle(Temp.Point(x, y), obstacletMask))
                    {
                        Rectangle destBounds = GetscreenBounds(x, y, MapTileSize);
                        destBounds.X -= quadHalf / 4;
                        destBounds.Y += quadHalf * 2;

                        if (!SpatialHelper.IsOnScreen(destBounds) || !IsRevealed(x, y))
                            continue;

                        WallType wallTile = (WallType)MapElement(MapLayer.WallTile, x, y);

                        string squareAssetKey = "";
                        float rotation = 0.0f;
                        WallTileTexture(wallTile, out squareAssetKey, out rotation);

                        if (squareAssetKey.Length > 0)
                        {
                            Rectangle sourceRectangle = spriteSheetDefault.SourceRectangle(squareAssetKey);
                            Vector2 origin = Temp.Vector2(sourceRectangle.Width / 2, sourceRectangle.Height / 2);
                            spriteBatch.Draw(spriteSheetDefault.Texture, destBounds, sourceRectangle, Color.Black * 0.5f * TileAlpha(x, y), rotation, origin, SpriteEffects.None, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a tile to a screen rectangle by scaling its world corner and subtracting the
        /// map draw offset. For wall size it adds 50 world pixels and takes away 12 screen pixels
        /// ((100 - 76) / 2). At scale 1 with no offset, wall tile 2 lands at 152 + 50 - 12 = 190,
        /// which is the tile centre, where the centred wall sprite is anchored.
        /// </summary>
        public Rectangle GetscreenBounds(int x, int y, int tileSize)
        {
            float scale = GameBase.ptr.MapManager.Scale.GetFloat();
            return Temp.Rectangle((int)(((x * MapTileSize + (wallSize == tileSize ? 50 : 0)) * scale) - GameBase.ptr.MapManager.DrawOffset.X - (wallSize == tileSize ? (wallSize - MapTileSize) / 2 : 0)),
                                     (int)(((y * MapTileSize + (wallSize == tileSize ? 50 : 0)) * scale) - GameBase.ptr.MapManager.DrawOffset.Y - (wallSize == tileSize ? (wallSize - MapTileSize) / 2 : 0)),
                                     (int)(tileSize * scale), (int)(tileSize * scale));
        }

        private bool IsOnScreen(Point pos)
        {
            if (pos.X >= startTilePos.X && pos.X <= startTilePos.X + numTilesToDraw.X && pos.Y >= startTilePos.Y && pos.Y <= startTilePos.Y + numTilesToDraw.Y)
                return true;
            return false;
        }

        #endregion

        #region Obstacles

        public bool InMap(Point pos)
        {
            return InMap(pos.X, pos.Y);
        }

        /// <summary>
        /// Valid tiles run from 0 up to but not including NumTilesX and NumTilesY.
        /// </summary>
        public bool InMap(int x, int y)
        {
            return (x >= 0 && x < NumTilesX && y >= 0 && y < NumTilesY);
        }

        public int MapElement(MapLayer layer, Point pos)
        {
            return MapElement(layer, pos.X, pos.Y);
        }

        /// <summary>
        /// Off-map reads return -1, the same as NULL_LAYER, so callers see "no wall" there but all
        /// bits set when they mask the value.
        /// </summary>
        public int MapElement(MapLayer layer, int x, int y)
        {
            if (!InMap(x, y))
                return -1;
            return Layers[(int)layer][x + y * NumTilesX];
        }

        public void SetMapElement(MapLayer layer, int value, Point p)
        {
            SetMapElement(layer, value, p.X, p.Y);
        }

        /// <summary>
        /// Off-map writes are ignored. Writing WallTile also overwrites the whole Obstacle value,
        /// with 0 for NULL_LAYER and 1 for anything else, which clears any other obstacle bits;
        /// writing Obstacle directly leaves WallTile unchanged.
        /// </summary>
        public void SetMapElement(MapLayer layer, int value, int x, int y)
        {
            if (!InMap(x, y))
                return;
            Layers[(int)layer][x + y * NumTilesX] = value;
            if ((int)MapLayer.WallTile == (int)layer)
                Layers[(int)MapLayer.Obstacle][x + y * NumTilesX] = (NULL_LAYER == value) ? 0 : 1;
        }

        public void SetMapElements(MapLayer layer, int value)
        {
            for (int x = 0; x < NumTilesX; ++x)
                for (int y = 0; y < NumTilesY; ++y)
                    SetMapElement(layer, value, x, y);
        }

        public bool IsWall(Point pos)
        {
            return IsWall(pos.X, pos.Y);
        }

        /// <summary>
        /// A tile is a wall when its WallTile entry holds any shape rather than NULL_LAYER.
        /// </summary>
        public bool IsWall(int x, int y)
        {
            return !(NULL_LAYER == MapElement(MapLayer.WallTile, x, y));
        }

        public bool IsObstacle(int mask)
        {
            return (0 != mask);
        }

        /// <summary>
        /// Tests the given bits of the Obstacle value. Mask 0 always gives false, and because
        /// off-map tiles read as -1, any nonzero mask reports them as obstacles.
        /// </summary>
        public bool IsObstacle(int x, int y, int mask)
        {
            return (0 != (MapElement(MapLayer.Obstacle, x, y) & mask));
        }

        public bool IsObstacle(Point pos, int mask)
        {
            return IsObstacle(pos.X, pos.Y, mask);
        }

        /// <summary>
        /// Turns shroud 0..100 into opacity 0.0..1.0, so 50 gives 0.5.
        /// </summary>
        public float TileAlpha(int x, int y)
        {
            return 0.01f * MapElement(MapLayer.Shroud, x, y);
        }

        public bool IsRevealed(Point p)
        {
            return IsRevealed(p.X, p.Y);
        }

        /// <summary>
        /// Any nonzero shroud counts as revealed, including a tile still fading in.
        /// </summary>
        public bool IsRevealed(int x, int y)
        {
            return (SHROUDED != MapElement(MapLayer.Shroud, x, y));
        }

        public bool IsMapAccess(Point p)
        {
            return IsMapAccess(p.X, p.Y);
        }

        /// <summary>
        /// Found by scanning the MapAccess entity manager for an entity on this tile.
        /// </summary>
        public bool IsMapAccess(int x, int y)
        {
            return null != FirstEntityAtPosition(Temp.Point(x, y), entityManagers[(int)EntityManagerTypes.MapAccess]);
        }


        public bool IsMapCaptured(int x, int y)
        {
            return null != FirstEntityAtPosition(Temp.Point(x, y), entityManagers[(int)EntityManagerTypes.MapCaptured]);
        }

        public bool IsDoor(int x, int y)
        {
            return null != FirstEntityAtPosition(Temp.Point(x, y), entityManagers[(int)EntityManagerTypes.Door]);
        }

        /// <summary>
        /// Yields the open in-map neighbours lazily, in south, north, east, west order; a tile is
        /// open when none of the mask bits are set.
        /// </summary>
        public IEnumerable<Point> OpenMapTiles(Point mapLoc, int obstacleMask)
        {
            // South
            if (InMap(mapLoc.X, mapLoc.Y + 1) && !IsObstacle(mapLoc.X, mapLoc.Y + 1, obstacleMask))
                yield return new Point(mapLoc.X, mapLoc.Y + 1);

            // North
            if (InMap(mapLoc.X, mapLoc.Y - 1) && !IsObstacle(mapLoc.X, mapLoc.Y - 1, obstacleMask))
                yield return new Point(mapLoc.X, mapLoc.Y - 1);

            // East
            if (InMap(mapLoc.X + 1, mapLoc.Y) && !IsObstacle(mapLoc.X + 1, mapLoc.Y, obstacleMask))
                yield return new Point(mapLoc.X + 1, mapLoc.Y);

            // West
            if (InMap(mapLoc.X - 1, mapLoc.Y) && !IsObstacle(mapLoc.X - 1, mapLoc.Y, obstacleMask))
                yield return new Point(mapLoc.X - 1, mapLoc.Y);
        }

        /// <summary>
        /// Manhattan step count: from (1,2) to (4,0) is 3 + 2 = 5.
        /// </summary>
        public static int StepDistance(Point pointA, Point pointB)
        {
            int stepsX = Math.Abs(pointA.X - pointB.X);
            int stepsY = Math.Abs(pointA.Y - pointB.Y);
            return stepsX + stepsY;
        }

        public int StepDistanceToEnd(Point point, Point endTile)
        {
            return StepDistance(point, endTile);
        }

        /// <summary>
        /// Recursive 4-way fill in which positions is both the visited set and the result. It
        /// spreads to in-map neighbours that are not walls and share the start tile's layer value;
        /// the start tile is always added. Each Contains check is a linear search and the recursion
        /// gets deeper as the region grows.
        /// </summary>
        public void FloodFill(Point pos, MapLayer layer, List<Point> positions)
        {
            if (positions.Contains(pos))
                return;

            positions.Add(pos);

            int mapElement = MapElement(layer, pos.X, pos.Y);

            // pos is a copied struct, so these steps only move the local probe: right, then two
            // back to the left, back to the centre, then down and up.
            ++pos.X;
            if (!positions.Contains(pos) && InMap(pos) && mapElement == MapElement(layer, pos) && !IsWall(pos))
                FloodFill(pos, layer, positions);

            pos.X -= 2;
            if (!positions.Contains(pos) && InMap(pos) && mapElement == MapElement(layer, pos) && !IsWall(pos))
                FloodFill(pos, layer, positions);

            ++pos.X;

            ++pos.Y;
            if (!positions.Contains(pos) && InMap(pos) && mapElement == MapElement(layer, pos) && !IsWall(pos))
                FloodFill(pos, layer, positions);

            pos.Y -= 2;
            if (!positions.Contains(pos) && InMap(pos) && mapElement == MapElement(layer, pos) && !IsWall(pos))
                FloodFill(pos, layer, positions);
        }

        /// <summary>
        /// Clears and rebuilds the exit list and the reveal cache from the start entries, and hides
        /// every tile so that a saved map starts shrouded.
        /// </summary>
        public void OnSaveMap()
        {
            cachedPositionsToReveal.Clear();
            mapAccessPoints.Clear();
            const int mask = 2;

            for (int x = 0; x < NumTilesX; ++x)
            {
                for (int y = 0; y < NumTilesY; ++y)
                {
                    SetMapElement(MapLayer.Shroud, Map.SHROUDED, x, y);

                    // Tiles carrying obstacle bit 2 have their whole Obstacle value reset to 0,
                    // which also clears bit 1.
                    if (IsObstacle(x, y, mask))
                    {
                        SetMapElement(MapLayer.Obstacle, 0, x, y);
                    }
                }
            }

            List<Point> revealedTiles = new List<Point>();

            const int mask2 = 1;
            List<Point> outerLayer = new List<Point>();
            foreach (VariantContainer entityStartData in entityStartPositions)
            {//reveal tiles for each door
                Point mapPos = entityStartData.GetPoint(VariantCommonNames.positionTile);
                string key = entityStartData.GetString(VariantCommonNames.key);

                // A door needs two open neighbours here, and GetSurroundingFourPointsInMap lists
                // them west, east, north, south; in a horizontal wall that means north, then
                // south. With fewer than two, outerLayer[1] throws ArgumentOutOfRangeException.
                if (key.StartsWith("door"))
                {
                    outerLayer.Clear();
                    GetSurroundingFourPointsInMap(mapPos.X, mapPos.Y, outerLayer, mask2);

                    // The door tile is made solid before the fills so each flood fill stops at the
                    // door instead of leaking to the other side.
                    SetMapElement(MapLayer.Obstacle, 1, mapPos);
                    // The region on each side is keyed to the tile on the opposite side, so
                    // standing beside the door reveals what lies beyond it.
                    RevealTilesFromPosition(outerLayer[0], outerLayer[1], revealedTiles);
                    RevealTilesFromPosition(outerLayer[1], outerLayer[0], revealedTiles);
                }
                else if (key == "map_access")
                {
                    // The exit sits on the entry's tile and leads one tile east in a map named
                    // "Map name".
                    MapAccess mapAccess = new MapAccess(mapPos, "Map name", Temp.Point(mapPos.X + 1, mapPos.Y));
                    mapAccessPoints.Add(mapAccess);

                    outerLayer.Clear();
                    // The destination tile is both where the fill starts and the trigger, so
                    // arriving there reveals the area around it.
                    RevealTilesFromPosition(mapAccess.destinationMapPosition, mapAccess.destinationMapPosition, revealedTiles);
                }
            }
        }

        public void PostLoad()
        {
        }

        /// <summary>
        /// Returns the first exit whose exit tile matches, or null.
        /// </summary>
        public MapAccess GetMapAccess(Point pos)
        {
            foreach (MapAccess mapAccess in mapAccessPoints)
                if (mapAccess.exitPosition == pos)
                    return mapAccess;
            return null;
        }

        /// <summary>
        /// Matches a cached region holding the same tiles in any order, found by equal count and
        /// containment; this lets several triggers, such as two doors into one room, share one
        /// entry.
        /// </summary>
        private CachedPositionsToReveal GetCachedPositionsToRevealFromPositions(List<Point> positions)
        {
            foreach (CachedPositionsToReveal c in cachedPositionsToReveal)
            {
                if (c.positionsToReveal.Count == positions.Count)
                {
                    int i = 0;
                    for (; i < positions.Count; ++i)
                    {
                        if (!c.positionsToReveal.Contains(positions[i]))
                            break;
                    }
                    if (i == positions.Count)
                        return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Entries whose reveal list has already been emptied are skipped, so an opened region no
        /// longer matches its other triggers.
        /// </summary>
        public CachedPositionsToReveal GetCachedPositionsToReveal(Point pos)
        {
            foreach (CachedPositionsToReveal cachedPositionsToRevealElement in cachedPositionsToReveal)
                if (cachedPositionsToRevealElement.positionsToReveal.Count > 0 && cachedPositionsToRevealElement.triggerPositions.Contains(pos))
                    return cachedPositionsToRevealElement;

            return null;
        }

        public MapAccess GetMapEntrance(Point pos)
        {
            foreach (MapAccess mapAccess in mapAccessPoints)
                if (mapAccess.destinationMapPosition == pos)
                    return mapAccess;
            return null;
        }

        /// <summary>
        /// Drops the trigger for pos. When no triggers remain the whole entry is removed; otherwise
        /// its reveal list is cleared, which marks the region as already revealed for the triggers
        /// that are left.
        /// </summary>
        public void RemovePositionsToReveal(Point pos)
        {
            CachedPositionsToReveal cachedPositionsToReveal = GetCachedPositionsToReveal(pos);
            if (cachedPositionsToReveal != null)
            {
                cachedPositionsToReveal.triggerPositions.Remove(pos);
                if (cachedPositionsToReveal.triggerPositions.Count == 0)
                    this.cachedPositionsToReveal.Remove(cachedPositionsToReveal);
                else
                    cachedPositionsToReveal.positionsToReveal.Clear();
            }
        }

        /// <summary>
        /// Returns the cache's own list, not a copy, or null when pos triggers nothing.
        /// </summary>
        public List<Point> GetPositionsToReveal(Point pos)
        {
            CachedPositionsToReveal cachedPositionsToReveal = GetCachedPositionsToReveal(pos);
            if (cachedPositionsToReveal == null)
                return null;
            return cachedPositionsToReveal.positionsToReveal;
        }

        /// <summary>
        /// The region is the connected patch of equal Obstacle values around pos. The solid tiles
        /// bordering it among the eight neighbours of its tiles are then added so its walls are
        /// revealed together with it.
        /// </summary>
        public void GetTilesToReveal(Point pos, List<Point> revealedTiles)
        {
            revealedTiles.Clear();
            FloodFill(pos, MapLayer.Obstacle, revealedTiles);

            List<Point> pointBuffer = new List<Point>();
            List<Point> finalBuffer = new List<Point>();
            int mask = 1;
            foreach (Point p in revealedTiles)
            {
                pointBuffer.Clear();
                SpatialHelper.GetSurroundingEightPoints(p.X, p.Y, pointBuffer);
                foreach (Point pAdd in pointBuffer)
                {
                    if (InMap(pAdd) && !revealedTiles.Contains(pAdd) && IsObstacle(pAdd, mask))
                        finalBuffer.Add(pAdd);
                }
            }

            revealedTiles.AddRange(finalBuffer);
        }

        /// <summary>
        /// Clears revealedTiles and refills it; a new cache entry copies the list in its
        /// constructor, so the same buffer can be reused on the next call.
        /// </summary>
        private void RevealTilesFromPosition(Point posToRevealFrom, Point posToAdd, List<Point> revealedTiles)
        {
            revealedTiles.Clear();
            GetTilesToReveal(posToRevealFrom, revealedTiles);

            CachedPositionsToReveal c = GetCachedPositionsToRevealFromPositions(revealedTiles);
            if (c != null)
                c.triggerPositions.Add(posToAdd);
            else
                cachedPositionsToReveal.Add(new CachedPositionsToReveal(posToAdd, revealedTiles));
        }

        /// <summary>
        /// True for an in-map tile that has none of the mask bits set; with mask 0, any in-map tile
        /// passes.
        /// </summary>
        private bool QueryTile(int x, int y, int obstacleMask)
        {
            return InMap(x, y) && (0 == (MapElement(MapLayer.Obstacle, x, y) & obstacleMask));
        }

        /// <summary>
        /// Appends in west, east, north, south order; OnSaveMap relies on this order when it reads
        /// outerLayer[0] and [1].
        /// </summary>
        public void GetSurroundingFourPointsInMap(int x, int y, List<Point> surroundingPoints, int obstacleMask)
        {
            if (QueryTile(x - 1, y, obstacleMask))
                surroundingPoints.Add(new Point(x - 1, y));
            if (QueryTile(x + 1, y, obstacleMask))
                surroundingPoints.Add(new Point(x + 1, y));
            if (QueryTile(x, y - 1, obstacleMask))
                surroundingPoints.Add(new Point(x, y - 1));
            if (QueryTile(x, y + 1, obstacleMask))
                surroundingPoints.Add(new Point(x, y + 1));
        }

        #endregion

        #region Entities

        #region Creation

        public void CreateWeaponImpact(Vector2 position, float rotation, int size)
        {
            AddEntity(EntityFactory.CreateWeaponImpact(position, rotation, size));
        }
        public void CreateWeaponFireEffect(Entity owner)
        {
            AddEntity(EntityFactory.CreateWeaponFireEffect(owner));
        }
        public void CreateBloodyImpact(Vector2 position, float rotation, int size)
        {
            AddEntity(EntityFactory.CreateBloodSplatter(position, rotation, size));
            CreateBloodDrops(position);
        }
        /// <summary>
        /// Spawns ten blood-drop particles, each flagged as a map inhabitant.
        /// </summary>
        public void CreateBloodDrops(Vector2 position)
        {
            for (int i = 0; i < 10; ++i)
            {
                Entity e = EntityFactory.CreateQuickRandomDirectionParticle("blood_drop", position);
                e.Flags.Set(EntityFlag.IsMapInhabitant, true);
                AddEntity(e);
            }
        }
        public void CreateEntityThrownBack(Entity entity, Vector2 direction)
        {
            AddEntity(EntityFactory.CreateEntityThrownBack(entity, direction));
        }
        public void CreateEntityFallDownDead(Entity entity)
        {
            AddEntity(EntityFactory.CreateEntityFallDownDead(entity));
        }
        #endregion

        #region Collections

        /// <summary>
        /// Adds to a single manager only; the public overload also files every entity under Default
        /// or Projectile.
        /// </summary>
        private void AddEntity(Entity entity, EntityManagerTypes entityManagerType)
        {
            entityManagers[(int)entityManagerType].Add(entity);
        }

        /// <summary>
        /// The first matching category wins: blood names, corpse names, collideable, enemy, ally,
        /// door, map_access, map_captured. An entity that matches none goes only into Default or
        /// Projectile.
        /// </summary>
        public void AddEntity(Entity entity)
        {
            if (entity.Name.StartsWith("blood"))
                entityManagers[(int)EntityManagerTypes.Props].Add(entity);
            else if (entity.Name.StartsWith("corpse"))
                entityManagers[(int)EntityManagerTypes.Corpse].Add(entity);
            else if (entity.VariantsDB.ContainsKey(VariantCommonNames.IsCollideable))
                AddEntity(entity, EntityManagerTypes.Collideable);
            else if (entity.IsEnemy())
                AddEntity(entity, EntityManagerTypes.Enemies);
            else if (entity.IsAlly())
                AddEntity(entity, EntityManagerTypes.Allies);
            else if (entity.isDoor())
                AddEntity(entity, EntityManagerTypes.Door);
            else if (entity.Name.StartsWith("map_access"))
                AddEntity(entity, EntityManagerTypes.MapAccess);
            else if (entity.Name.StartsWith("map_captured"))
                AddEntity(entity, EntityManagerTypes.MapCaptured);

            // This runs whatever category matched, so a categorised entity ends up in two
            // managers.
            if (entity.Name.StartsWith("projectile"))
                entityManagers[(int)EntityManagerTypes.Projectile].Add(entity);
            else
                entityManagers[(int)EntityManagerTypes.Default].Add(entity);
        }

        /// <summary>
        /// Creates one manager for each EntityManagerTypes value below Max (11), so casting the
        /// enum gives a valid index.
        /// </summary>
        private void ResetEntityManagers()
        {
            if (entityManagers.Count > 0)
                entityManagers.Clear();
            for (int i = 0; i < (int)EntityManagerTypes.Max; ++i)
            {
                entityManagers.Add(new EntityManager());
            }
        }

        public void AddEntities()
        {//initial placement
            ResetEntityManagers();
            // The player goes straight into Allies and, unlike entities added through AddEntity,
            // not into Default.
            entityManagers[(int)EntityManagerTypes.Allies].Add(playerPointer.e);

            foreach (VariantContainer entityStartData in entityStartPositions)
            {
                string key = entityStartData.GetString(VariantCommonNames.key);
                // Start keys beginning with "zombie" are enemies and everything else counts as
                // allied; the factory receives the entity's own side and the opposing side as
                // managers.
                bool isEnemy = key.StartsWith("zombie");
                EntityManager allegianceParent = isEnemy ? entityManagers[(int)EntityManagerTypes.Enemies] : entityManagers[(int)EntityManagerTypes.Allies];
                EntityManager allegianceEnemy = isEnemy ? entityManagers[(int)EntityManagerTypes.Allies] : entityManagers[(int)EntityManagerTypes.Enemies];
                AddEntity(EntityFactory.Create(key, entityStartData.GetVector2(VariantCommonNames.position),
                    entityStartData.GetFloat(VariantCommonNames.rotation), entityStartData.GetVector2(VariantCommonNames.origin), allegianceParent, allegianceEnemy)
                    );
            }
        }

        /// <summary>
        /// Iterates backwards so RemoveAt does not skip the entry after each removal. Positions are
        /// matched by converting the stored world position to a tile, and any exit on that tile is
        /// removed as well.
        /// </summary>
        public void DeleteStartEntitiesAtTilePosition(Point pos)
        {
            for (int i = entityStartPositions.Count - 1; i >= 0; --i)
            {
                Point entityPos = WorldToMap(entityStartPositions[i].GetVector2(VariantCommonNames.position));
                if (entityPos == pos)
                {
                    MapAccess mapAccess = GetMapAccess(entityPos);
                    if (mapAccess != null)
                        MapAccessPoints.Remove(mapAccess);
                    entityStartPositions.RemoveAt(i);
                }
            }
        }

        #endregion

        #region Searching

        public int NumEnemies()
        {
            return entityManagers[(int)EntityManagerTypes.Enemies].Count;
        }

        public Entity EnemyAtPosition(Point pos)
        {
            return FirstEntityAtPosition(pos, entityManagers[(int)EntityManagerTypes.Enemies]);
        }

        public Entity AllyAtPosition(Point pos)
        {
            return FirstEntityAtPosition(pos, entityManagers[(int)EntityManagerTypes.Allies]);
        }

        /// <summary>
        /// A linear scan that returns the first entity on the tile, or null.
        /// </summary>
        private Entity FirstEntityAtPosition(Point pos, EntityManager entityManager)
        {
            foreach (Entity e in entityManager)
            {
                if (e.PositionTile.Equals(pos))
                    return e;
            }
            return null;
        }

        /// <summary>
        /// Returns the shared Temp.ListEntity, which the next call clears, so callers must finish
        /// with it before calling again.
        /// </summary>
        private List<Entity> EntitiesAtPosition(Point pos, EntityManager entityManager)
        {
            Temp.ListEntity.Clear();
            foreach (Entity e in entityManager)
            {
                if (e.PositionTile.Equals(pos))
                    Temp.ListEntity.Add(e);
            }
            return Temp.ListEntity;
        }

        /// <summary>
        /// Obstacle mask 0 checks every in-map 4-neighbour, in west, east, north, south order,
        /// whatever stands there.
        /// </summary>
        private Entity GetAdjacentEntity(Point pos, EntityManager entityManager)
        {
            List<Point> surroundingPoints = new List<Point>();
            int obstacleMask = 0;
            GetSurroundingFourPointsInMap(pos.X, pos.Y, surroundingPoints, obstacleMask);
            foreach (Point p in surroundingPoints)
            {
                Entity e = FirstEntityAtPosition(p, entityManager);
                if (e != null)
                    return e;
            }
            return null;
        }

        #endregion

        #region Door

        /// <summary>
        /// The door is searched for next to the player's tile; clearing the Obstacle layer under
        /// the door's bounds also nulls WallTile there through SetMapElements.
        /// </summary>
        private void OpenDoor(Point adjacentToDoorPos, CachedPositionsToReveal cachedPositionsToReveal)
        {
            Entity doorEntity = GetAdjacentEntity(adjacentToDoorPos, entityManagers[(int)EntityManagerTypes.Door]);
            if (doorEntity != null)
            {//remove the door sprite, remove the obstacles, delete the door entity
                SetMapElements(doorEntity, MapLayer.Obstacle, 0);
                doorEntity.State.deleteMe(true);
                GameBase.ptr.AudioManager.PlaySound("open_door");
            }
            // RevealTiles itself ends by calling RemovePositionsToReveal for adjacentToDoorPos
            // before the trigger check below runs.
            RevealTiles(cachedPositionsToReveal.positionsToReveal, adjacentToDoorPos, SHROUD_STEP);

            //
            // Remove cached data from map if both doors (for checkpoint doors / triggers) have been opened
            //
            if (cachedPositionsToReveal.triggerPositions.Count == 1)
                RemovePositionsToReveal(adjacentToDoorPos);
            else
                cachedPositionsToReveal.triggerPositions.Remove(adjacentToDoorPos);

            // Starts UpdateShroud stepping the newly revealed tiles from SHROUD_STEP up to full
            // opacity.
            updateShroud = true;
            GC.Collect();
        }
        /// <summary>
        /// Turns on drawing and updating for every entity on the tile.
        /// </summary>
        private void RevealEntitiesAtPosition(Point pos, EntityManager entityManager)
        {
            List<Entity> entities = EntitiesAtPosition(pos, entityManager);
            if (entities.Count > 0)
            {
                foreach (Entity entity in entities)
                {
                    entity.State.canDraw(true);
                    entity.State.canUpdate(true);
                }
            }
        }

        /// <summary>
        /// Solid tiles jump straight to NO_SHROUD while other tiles start at shroudVal and fade in;
        /// each tile also wakes the entities standing on it in every manager.
        /// </summary>
        public void RevealTiles(List<Point> positionsToReveal, Point pos, int shroudVal)
        {
            foreach (Point p in positionsToReveal)
            {
                const int mask = 1;
                int shroudValue = IsObstacle(p, mask) ? NO_SHROUD : shroudVal;
                SetMapElement(MapLayer.Shroud, shroudValue, p);
                foreach (EntityManager entityManager in entityManagers)
                    RevealEntitiesAtPosition(p, entityManager);
            }

            RemovePositionsToReveal(pos);
        }
        #endregion

        #endregion

        #region Player

        #region Handle Input

        /// <summary>
        /// Entity managers, then the prompt button, get first claim on input, and either one
        /// consuming it skips player control for this frame; a dead player returns false.
        /// </summary>
        public bool HandleInput(InputState input)
        {
            if (entityManagers.HandleInput(input))
                return true;
            if (entityFloatingUIButton.HandleInput(input))
                return true;
            if (!playerPointer.e.isAlive())
                return false;

            Vector2 velocity = Vector2.Zero;
            String animationKey = "idle";

            GamePadState gamePadState = input.CurrentGamePadStates[(int)input.ActivePlayerIndex()];
            Vector2 thumbstick = Vector2.Zero;

            thumbstick.X = gamePadState.ThumbSticks.Left.X;
            // Y is negated because the stick reports up as positive while screen Y increases
            // downward.
            thumbstick.Y = -gamePadState.ThumbSticks.Left.Y;

            if (thumbstick != Vector2.Zero)
            {
                // The direction is normalised and scaled to 10, so any nonzero tilt moves at the
                // same speed.
                velocity = SpatialHelper.AngleToVector((float)Math.Atan2(thumbstick.Y, thumbstick.X));
                velocity.Normalize();
                velocity *= 10;
                animationKey = "walk";
            }

            thumbstick.X = gamePadState.ThumbSticks.Right.X;
            thumbstick.Y = -gamePadState.ThumbSticks.Right.Y;

            Vector2 turnDir;
            bool validThumb = (thumbstick != Vector2.Zero);
            if (validThumb)
            {
                turnDir = SpatialHelper.AngleToVector((float)Math.Atan2(thumbstick.Y, thumbstick.X));
                turnDir.Normalize();
            }
            else
            {
                // Without right-stick input the player turns to face the way it is moving.
                turnDir = velocity;
            }

            playerPointer.e.Rotation = SpatialHelper.TurnToFace(Vector2.Zero, turnDir, playerPointer.e.Rotation, playerPointer.e.RotationSpeed);

            playerPointer.e.SetDirection(velocity);

            if (velocity != Vector2.Zero)
            {

                animationKey = "walk";
                // Tile-entry checks run only on frames where the player is moving.
                UpdatePlayerCollisions(input);
                playerPointer.e.PositionOfInterest = playerPointer.e.Position + velocity;
            }
            if (playerPointer.e.HasWeapon())
            {
                if (playerPointer.e.CanChangeWeapon())
                {
                    // Weapon changes are edge-triggered: D-pad or A/D cycles weapons, right
                    // trigger or S fires at the Enemies manager, and X or R starts a reload.
                    if (input.IsNewButtonPress(Buttons.DPadLeft) || input.IsNewKeyPress(Keys.A))
                        playerPointer.e.PreviousWeapon();
                    else if (input.IsNewButtonPress(Buttons.DPadRight) || input.IsNewKeyPress(Keys.D))
                        playerPointer.e.NextWeapon();
                }

                if (input.IsNewButtonPress(Buttons.RightTrigger) || input.IsNewKeyPress(Keys.S))
                {
                    if (playerPointer.e.CanFire())
                    {
                        playerPointer.e.FireWeapon(entityManagers[(int)EntityManagerTypes.Enemies]);
                        animationKey = "aim";
                    }
                }
                if (input.IsNewButtonPress(Buttons.X) || input.IsNewKeyPress(Keys.R))
                {
                    if (playerPointer.e.CanReload())
                        playerPointer.e.StartReloading();
                }
            }

            //
            // Give Orders 
            //
            if (input.IsNewButtonPress(Buttons.LeftShoulder) || input.IsNewKeyPress(Keys.T))
            {
                SetHumanTrooperOrders(AIOrder.Follow);
            }
            else if (input.IsNewButtonPress(Buttons.RightShoulder) || input.IsNewKeyPress(Keys.U))
            {
                SetHumanTrooperOrders(AIOrder.Wait);
            }

            playerPointer.e.SetAnimation(animationKey);

            return true;
        }

        /// <summary>
        /// Only allies that report IsAllyTrooper get the order; the player and other allies keep
        /// theirs.
        /// </summary>
        private void SetHumanTrooperOrders(AIOrder order)
        {
            foreach (Entity e in entityManagers[(int)EntityManagerTypes.Allies])
            {
                if(e.IsAllyTrooper())
                    e.AIOrder = order;
            }
        }

        /// <summary>
        /// Another ally on the player's tile takes priority, then a collideable on it; the first
        /// match in manager order wins.
        /// </summary>
        private void UpdateEntityInteractive()
        {
            entityInteractive = null;
            for(int i = 0; i < entityManagers[(int)EntityManagerTypes.Allies].Count; ++i)
            {
                if(playerPointer.e != entityManagers[(int)EntityManagerTypes.Allies][i] && playerPointer.e.PositionTile.Equals(entityManagers[(int)EntityManagerTypes.Allies][i].PositionTile))
                {
                    entityInteractive = entityManagers[(int)EntityManagerTypes.Allies][i];
                    return;
                }
            }
            for(int i = 0; i < entityManagers[(int)EntityManagerTypes.Collideable].Count; ++i)
            {
                if(playerPointer.e.PositionTile.Equals(entityManagers[(int)EntityManagerTypes.Collideable][i].PositionTile))
                {
                    entityInteractive = entityManagers[(int)EntityManagerTypes.Collideable][i];
                    return;
                }
            }
        }

        /// <summary>
        /// Runs only when the position has changed since last frame and the tile is new. It drops
        /// the old prompt, then looks up both a reveal trigger and an exit for the new tile; both
        /// can be set, and the button gives the reveal priority.
        /// </summary>
        private void UpdatePlayerCollisions(InputState input)
        {
            if (!playerPointer.e.Position.Equals(playerPointer.e.PreviousPosition))
            {
                interactionPosition = Vector2.Zero;

                if (!previousPlayerMapTilePosition.Equals(playerPointer.e.PositionTile))
                {
                    entityFloatingUIButton.Remove(); // the prompt of the tile left behind
                    cachedPositionsToRevealOnPlayerTile = GetCachedPositionsToReveal(playerPointer.e.PositionTile);
                    if (cachedPositionsToRevealOnPlayerTile != null)
                        interactionPosition = playerPointer.e.Position;
                    mapAccessOnPlayerTile = GetMapAccess(playerPointer.e.PositionTile);
                    if (mapAccessOnPlayerTile != null)
                        interactionPosition = playerPointer.e.Position;
                    previousPlayerMapTilePosition = playerPointer.e.PositionTile;
                }
            }
        }

        #endregion

        #endregion

        #region Data Manipulation

        /// <summary>
        /// Returns world rectangles for the in-map solid tiles around the given tile.
        /// </summary>
        public List<Rectangle> GetCollisionRectangles(Point entityMapPosition)
        {
            List<Rectangle> ret = new List<Rectangle>();
            List<Point> surroundingPoints = new List<Point>();

            Point posTile = entityMapPosition;
            SpatialHelper.GetSurroundingEightPoints(posTile.X, posTile.Y, surroundingPoints);

            int obstacleMask = 1;
            foreach (Point p in surroundingPoints)
            {
                if (InMap(p) && IsObstacle(p, obstacleMask))
                    ret.Add(GetBounds(p));
            }

            return ret;
        }

        /// <summary>
        /// Returns the first living entity of the given manager whose bounds overlap, or null.
        /// </summary>
        public Entity BoundsIntersects(Entity entity, EntityManagerTypes entityManagerType)
        {
            foreach (Entity e in entityManagers[(int)entityManagerType])
            {
                if (e.isAlive() && e.BoundsIntersects(entity))
                    return e;
            }

            return null;
        }

        public Entity BoundsIntersectsWithAlly(Entity entity)
        {
            return BoundsIntersects(entity, EntityManagerTypes.Allies);
        }

        public Entity BoundsIntersectsWithEnemy(Entity entity)
        {
            return BoundsIntersects(entity, EntityManagerTypes.Enemies);
        }

        public Vector2 MapToWorld(Point pos, bool centered)
        {
            return MapToWorld(pos.X, pos.Y, centered);
        }

        /// <summary>
        /// An off-map tile gives the zero vector. Tile (2,3) gives (152, 228) for its corner, or
        /// (190, 266) when centred.
        /// </summary>
        public Vector2 MapToWorld(int x, int y, bool centered)
        {
            Vector2 v = Temp.Vector2();
            if (InMap(x, y))
            {
                v.X = x * MapTileSize;
                v.Y = y * MapTileSize;
                if (centered)
                {
                    v.X += MapTileSizeHalf;
                    v.Y += MapTileSizeHalf;
                }
            }
            else
            {
                v = Vector2.Zero;
            }
            return v;
        }

        public Point WorldToMap(Vector2 pos)
        {
            // Integer division truncates toward zero: (190, 266) maps to tile (2, 3), and a small
            // negative coordinate such as -10 maps to 0, not -1.
            return Temp.Point((int)(pos.X / MapTileSize), (int)(pos.Y / MapTileSize));
        }

        public Rectangle GetFullBounds()
        {
            return Temp.Rectangle(0, 0, MapTileSize * NumTilesX, MapTileSize * NumTilesY);
        }
        public Rectangle GetBounds(Point pos)
        {
            return GetBounds(pos.X, pos.Y);
        }

        public Rectangle GetBounds(int x, int y)
        {
            return Temp.Rectangle(x * MapTileSize, y * MapTileSize, MapTileSize, MapTileSize);
        }

        /// <summary>
        /// Returns one world rectangle for every tile with obstacle bit 1 set, in column order.
        /// </summary>
        public List<Rectangle> GetBounds()
        {
            List<Rectangle> ret = new List<Rectangle>();

            int mask = 1;
            for (int i = 0; i < NumTilesX; ++i)
            {
                for (int j = 0; j < NumTilesY; ++j)
                {
                    if (IsObstacle(i, j, mask))
                    {
                        Rectangle r = GetBounds(i, j);
                        ret.Add(r);
                    }
                }
            }
            return ret;
        }

        #endregion

        #region State

        public void OnLeavingMap()
        {
        }

        /// <summary>
        /// Non-player entities are drawn when the map is active or their tile is revealed, and
        /// updated only when both are true; the player is left untouched.
        /// </summary>
        public void SetEntityState(bool activateEntities)
        {
            foreach (EntityManager entityManager in entityManagers)
            {
                foreach (Entity entity in entityManager)
                {
                    if (!entity.isPlayer())
                    {
                        entity.State.canDraw(activateEntities || IsRevealed(entity.PositionTile));
                        entity.State.canUpdate(IsRevealed(entity.PositionTile) ? activateEntities : false);
                    }
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps each shape to a sprite name and a rotation in radians; any shape without a case,
        /// such as Empty, returns an empty name, which the callers treat as draw nothing.
        /// </summary>
        private void WallTileTexture(WallType tile, out String texture, out float rotation)
        {
            texture = "";
            rotation = 0.0f;

            switch (tile)
            {
                case WallType.NorthSouth: texture = "wall_line"; rotation = MathHelper.ToRadians(90); break;
                case WallType.EastWest: texture = "wall_line"; break;

                case WallType.North: texture = "wall_end"; rotation = MathHelper.ToRadians(90); break;
                case WallType.South: texture = "wall_end"; rotation = MathHelper.ToRadians(270); break;
                case WallType.East: texture = "wall_end"; rotation = MathHelper.ToRadians(180); break;
                case WallType.West: texture = "wall_end"; break;

                case WallType.NorthEast: texture = "wall_corner"; rotation = MathHelper.ToRadians(90); break;
                case WallType.SouthEast: texture = "wall_corner"; rotation = MathHelper.ToRadians(180); break;
                case WallType.SouthWest: texture = "wall_corner"; rotation = MathHelper.ToRadians(270); break;
                case WallType.NorthWest: texture = "wall_corner"; break;

                case WallType.NorthEastWest: texture = "wall_t_junction"; break;
                case WallType.NorthSouthEast: texture = "wall_t_junction"; rotation = MathHelper.ToRadians(90); break;
                case WallType.SouthEastWest: texture = "wall_t_junction"; rotation = MathHelper.ToRadians(180); break;
                case WallType.NorthSouthWest: texture = "wall_t_junction"; rotation = MathHelper.ToRadians(270); break;

                case WallType.NorthSouthEastWest: texture = "wall_cross"; break;

                case WallType.Isolated: texture = "wall_isolated"; break;

                case WallType.Surrounded: texture = "wall_surrounded"; break;
            }
        }

        /// <summary>
        /// Neighbours that are doors connect to walls just as walls do, and off-map neighbours
        /// count as absent. Surrounded needs all eight neighbours; the other shapes depend only on
        /// the four sides. For example, walls to the north and south only give NorthSouth, which is
        /// drawn as "wall_line" turned 90 degrees.
        /// </summary>
        private WallType GetWallTile(int x, int y)
        {
            if (!InMap(x, y) || !IsWall(x, y))
                return WallType.Empty;

            bool northNeighbourValue = ((InMap(x, y - 1)) && (IsWall(x, y - 1) || IsDoor(x, y - 1)));
            bool southNeighbourValue = ((InMap(x, y + 1)) && (IsWall(x, y + 1) || IsDoor(x, y + 1)));
            bool eastNeighbourValue = ((InMap(x + 1, y)) && (IsWall(x + 1, y) || IsDoor(x + 1, y)));
            bool westNeighbourValue = ((InMap(x - 1, y)) && (IsWall(x - 1, y) || IsDoor(x - 1, y)));

            bool northWestNeighbourValue = ((InMap(x - 1, y - 1)) && (IsWall(x - 1, y - 1) || IsDoor(x - 1, y - 1)));
            bool northEastNeighbourValue = ((InMap(x + 1, y - 1)) && (IsWall(x + 1, y - 1) || IsDoor(x + 1, y - 1)));
            bool southWestNeighbourValue = ((InMap(x - 1, y + 1)) && (IsWall(x - 1, y + 1) || IsDoor(x - 1, y + 1)));
            bool southEastNeighbourValue = ((InMap(x + 1, y + 1)) && (IsWall(x + 1, y + 1) || IsDoor(x + 1, y + 1)));

            if (northNeighbourValue && southNeighbourValue && eastNeighbourValue && westNeighbourValue && northWestNeighbourValue && northEastNeighbourValue && southWestNeighbourValue && southEastNeighbourValue)
                return WallType.Surrounded;
            if (!northNeighbourValue && !southNeighbourValue && !eastNeighbourValue && !westNeighbourValue)
                return WallType.Isolated;

            if (northNeighbourValue && southNeighbourValue && !eastNeighbourValue && !westNeighbourValue)
                return WallType.NorthSouth;
            if (!northNeighbourValue && !southNeighbourValue && eastNeighbourValue && westNeighbourValue)
                return WallType.EastWest;

            if (northNeighbourValue && !southNeighbourValue && !eastNeighbourValue && !westNeighbourValue)
                return WallType.North;
            if (!northNeighbourValue && southNeighbourValue && !eastNeighbourValue && !westNeighbourValue)
                return WallType.South;
            if (!northNeighbourValue && !southNeighbourValue && eastNeighbourValue && !westNeighbourValue)
                return WallType.East;
            if (!northNeighbourValue && !southNeighbourValue && !eastNeighbourValue && westNeighbourValue)
                return WallType.West;

            if (northNeighbourValue && !southNeighbourValue && eastNeighbourValue && !westNeighbourValue)
                return WallType.NorthEast;
            if (!northNeighbourValue && southNeighbourValue && eastNeighbourValue && !westNeighbourValue)
                return WallType.SouthEast;
            if (!northNeighbourValue && southNeighbourValue && !eastNeighbourValue && westNeighbourValue)
                return WallType.SouthWest;
            if (northNeighbourValue && !southNeighbourValue && !eastNeighbourValue && westNeighbourValue)
                return WallType.NorthWest;

            if (northNeighbourValue && !southNeighbourValue && eastNeighbourValue && westNeighbourValue)
                return WallType.NorthEastWest;
            if (northNeighbourValue && southNeighbourValue && eastNeighbourValue && !westNeighbourValue)
                return WallType.NorthSouthEast;
            if (!northNeighbourValue && southNeighbourValue && eastNeighbourValue && westNeighbourValue)
                return WallType.SouthEastWest;
            if (northNeighbourValue && southNeighbourValue && !eastNeighbourValue && westNeighbourValue)
                return WallType.NorthSouthWest;

            // Reached when all four sides connect but at least one diagonal does not.
            if (northNeighbourValue && southNeighbourValue && eastNeighbourValue && westNeighbourValue)
                return WallType.NorthSouthEastWest;

            return WallType.Empty;
        }

        #endregion

        #region Line Of Sight

        public int LineOfSightNumPathfindingObstacleTiles(Entity entity, Entity entity2, bool breakOnObstacle, int obstacleMask)
        {
            return LineOfSightNumPathfindingObstacleTiles(entity.PositionTile, entity2.PositionTile, breakOnObstacle, obstacleMask);
        }

        /// <summary>
        /// Counts tiles on the Bresenham line whose Obstacle value has a mask bit set. The start
        /// and end values are set to 0 for the scan and restored afterwards, so the two entities'
        /// own tiles never count. The writes go through MapManager.CurrentMap while the reads use
        /// this map. With breakOnObstacle the result is only 0 or 1.
        /// </summary>
        public int LineOfSightNumPathfindingObstacleTiles(Point startTile, Point endTile, bool breakOnObstacle, int obstacleMask)
        {
            if (startTile.Equals(endTile))
                return 0;

            int startObstacle = GameBase.ptr.MapManager.CurrentMap.MapElement(MapLayer.Obstacle, startTile);
            GameBase.ptr.MapManager.CurrentMap.SetMapElement(MapLayer.Obstacle, 0, startTile);
            int endObstacle = GameBase.ptr.MapManager.CurrentMap.MapElement(MapLayer.Obstacle, endTile);
            GameBase.ptr.MapManager.CurrentMap.SetMapElement(MapLayer.Obstacle, 0, endTile);

            int ret = 0;
            pointsDirty.Clear();
            SpatialHelper.BresenhamLine(startTile, endTile, pointsDirty);
            if (pointsDirty.Count > 0)
            {
                foreach (Point p in pointsDirty)
                {
                    if (IsObstacle(p, obstacleMask))
                    {
                        ++ret;
                        if (breakOnObstacle)
                            break;
                    }
                }
            }

            GameBase.ptr.MapManager.CurrentMap.SetMapElement(MapLayer.Obstacle, startObstacle, startTile);
            GameBase.ptr.MapManager.CurrentMap.SetMapElement(MapLayer.Obstacle, endObstacle, endTile);

            return ret;
        }

        /// <summary>
        /// Samples the segment every 3 world units, from 3 units after start up to but not
        /// including end, and fails on any solid tile; a length of 10 samples at 3, 6 and 9.
        /// Segments of 3 units or less always pass, and off-map samples count as solid.
        /// </summary>
        public bool ClearLineOfSight(Vector2 start, Vector2 end)
        {
            Vector2 dir = end - start;
            float length = dir.Length();

            const int obstacleMask = 1;
            if (length > 3)
            {
                dir.Normalize();
                dir *= 3;

                Vector2 sum = dir;
                while (sum.Length() < length)
                {
                    Point p = WorldToMap(start + sum);
                    if (IsObstacle(p, obstacleMask))
                        return false;
                    sum += dir;
                }
            }

            return true;
        }

        /// <summary>
        /// Drops the middle waypoint whenever i can reach i + 2 directly, then stays on i to try
        /// skipping more; for A,B,C,D with A to C and A to D clear, the path becomes A,D. Paths
        /// shorter than three points are left as they are.
        /// </summary>
        public void OptimisePath(List<Vector2> path, int obstacleMask)
        {
            // Smooth any paths which move diagonally

            int i = 0;
            while (i < path.Count - 2)
            {
                if (LineOfSightNumPathfindingObstacleTiles(WorldToMap(path[i]), WorldToMap(path[i + 2]), true, obstacleMask) == 0)
                    path.RemoveAt(i + 1);
                else
                    i++;
            }
        }

        public bool IsAwareOfEntity(Entity entity, Entity entity2)
        {
            return 0 != GetAwarenessLevel(entity, entity2, false);
        }

        /// <summary>
        /// Returns 0 unless the target is alive, visible, updating and within SightRange. The level
        /// is SightRange minus the truncated distance, so range 500 at 120.7 gives 380, and a
        /// target exactly at range gives 0. With calculateAwarenessLevel set the mask is 0, so
        /// walls do not block the tile-line test, and only ClearLineOfSight for an armed entity can
        /// stop it.
        /// </summary>
        public int GetAwarenessLevel(Entity entity, Entity entity2, bool calculateAwarenessLevel)
        {
            const int worldCollisionMask = 1;
            int awarenessLevel = 0;

            if (entity2 != null && entity2.isAlive() && entity2.State.isVisibleToGame() && entity2.State.canUpdate())
            {
                float dist = (entity.Position - entity2.Position).Length();
                if (dist <= entity.SightRange)
                {
                    int obstacleMask = 0;
                    if (!calculateAwarenessLevel)
                        obstacleMask |= worldCollisionMask;

                    int numObstacles = LineOfSightNumPathfindingObstacleTiles(entity, entity2, true, obstacleMask);
                    if (numObstacles == 0)
                    {
                        if (!entity.HasWeapon() || ClearLineOfSight(entity.Position, entity2.Position))
                            awarenessLevel = (entity.SightRange - (int)dist);
                    }
                }
            }
            return awarenessLevel;
        }

        public bool AnyEnemyNear(Entity entity)
        {
            // Allies search the Enemies manager; every other entity searches Allies.
            return AnyTarget(entity, (entity.IsAlly() ? (int)EntityManagerTypes.Enemies : (int)EntityManagerTypes.Allies));
        }

        public Entity GetBestEnemyTarget(Entity entity)
        {
            return GetBestTarget(entity, (entity.IsAlly() ? (int)EntityManagerTypes.Enemies : (int)EntityManagerTypes.Allies));
        }

        private bool AnyTarget(Entity entity, int entityManagerIndex)
        {
            foreach (Entity e in entityManagers[entityManagerIndex])
            {
                if (0 != GetAwarenessLevel(entity, e, false))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the target with the highest awareness, keeping the first on ties; returns null
        /// when every level is 0.
        /// </summary>
        private Entity GetBestTarget(Entity entity, int entityManagerIndex)
        {
            Entity bestTarget = null;
            int bestAwarenessValue = 0;

            int awarenessValue = 0;
            bool calculateAwarenessLevel = true;
            foreach (Entity e in entityManagers[entityManagerIndex])
            {
                awarenessValue = GetAwarenessLevel(entity, e, calculateAwarenessLevel);
                if (awarenessValue > bestAwarenessValue)
                {
                    bestAwarenessValue = awarenessValue;
                    bestTarget = e;
                }
            }
            return bestTarget;
        }

        #endregion

        #region Collision Detection

        private List<Point> GetTilesOccupiedByEntity(Entity entity)
        {
            List<Point> ret = new List<Point>();

            MapTilesFromRectangle(entity.boundsFromTexture(), ret);

            return ret;
        }

        /// <summary>
        /// Subtracting 1 keeps the right and bottom edges exclusive: x from 70 with width 10 covers
        /// 70..79, which is tiles 0..1. When both corners fall in one tile it is added without an
        /// in-map check.
        /// </summary>
        private void MapTilesFromRectangle(Rectangle rect, List<Point> tiles)
        {
            Point min = WorldToMap(Temp.Vector2(rect.X, rect.Y));
            Point max = WorldToMap(Temp.Vector2(rect.X + rect.Width - 1, rect.Y + rect.Height - 1));
            if (min.Equals(max))
            {
                tiles.Add(min);
                return;
            }
            for (int i = min.X; i <= max.X; ++i)
            {
                for (int j = min.Y; j <= max.Y; ++j)
                {
                    if (InMap(i, j))
                        tiles.Add(new Point(i, j));
                }
            }
        }

        /// <summary>
        /// Takes the tiles in the polygon's bounding box and keeps those whose centre lies inside
        /// the polygon.
        /// </summary>
        private void MapTilesFromPolygon(Polygon polygon, List<Point> tiles)
        {
            int minX = 0;
            int minY = 0;
            int maxX = 0;
            int maxY = 0;
            polygon.Extents(ref minX, ref minY, ref maxX, ref maxY);
            minX /= MapTileSize;
            maxX /= MapTileSize;
            minY /= MapTileSize;
            maxY /= MapTileSize;

            for (int i = minX; i <= maxX; ++i)
            {
                for (int j = minY; j <= maxY; ++j)
                {
                    if (InMap(i, j))
                    {
                        Vector2 worldPosition = MapToWorld(Temp.Point(i, j), true);
                        if (polygon.PointInPolygon(Temp.Point((int)worldPosition.X, (int)worldPosition.Y)))
                            tiles.Add(new Point(i, j));
                    }
                }
            }
        }

        #endregion

        #region Save / Load

        public static string NewMapFileName()
        {
            return "MapNew";
        }
        
        #endregion

        #region AI

        /// <summary>
        /// Each enemy is checked against the Allies manager, because AnyEnemyNear makes non-allies
        /// search allies.
        /// </summary>
        public bool AnyEnemiesAwareOfAnyAllies()
        {
            for (int i = 0; i < entityManagers[(int)EntityManagerTypes.Enemies].Count; ++i)
            {
                if (AnyEnemyNear(entityManagers[(int)EntityManagerTypes.Enemies][i]))
                    return true;
            }
            return false;
        }

        #endregion

        #region Entity Interaction

        /// <summary>
        /// The prompt gives priority to opening a door, then exiting, then acting on an ally or
        /// loot, and is removed when none applies. It is set only when unused, so its label holds
        /// until something removes it, such as a tile change in UpdatePlayerCollisions.
        /// </summary>
        private void UpdateEntityFloatingUIButton(GameTime gameTime)
        {
            if (cachedPositionsToRevealOnPlayerTile != null)
            {
                if (!entityFloatingUIButton.InUse())
                    entityFloatingUIButton.Set(MapToWorld(playerPointer.e.PositionTile, true), "    Open", OnOpenDoorEvent, 250);
            }
            else if (mapAccessOnPlayerTile != null)
            {
                if (!entityFloatingUIButton.InUse())
                    entityFloatingUIButton.Set(MapToWorld(playerPointer.e.PositionTile, true), "    Exit level", OnExitLevelEvent, 250);
            }
            else if (entityInteractive != null)
            {
                if (!entityFloatingUIButton.InUse())
                {
                    if (entityInteractive.IsAlly())
                        entityFloatingUIButton.Set(MapToWorld(playerPointer.e.PositionTile, true), (entityInteractive.AIOrder == AIOrder.Wait ? "    Wait" : "    Follow"), OnToggleAIOrderEvent, 250);
                    else if (entityInteractive.isLoot())
                        entityFloatingUIButton.Set(MapToWorld(playerPointer.e.PositionTile, true), "Open", OnOpenLoot, 250);
                }
            }
            else if (entityFloatingUIButton.InUse())
            {
                entityFloatingUIButton.Remove();
            }
            entityFloatingUIButton.Update(gameTime);
        }

        /// <summary>
        /// Stores the exit's destination map name and tile in the static fields that carry them
        /// between maps.
        /// </summary>
        public void OnExitLevelEvent(object sender, EventArgs args)
        {
            mapToLoad = mapAccessOnPlayerTile.destinationMapName;
            playerMapPositionInNewMap = mapAccessOnPlayerTile.destinationMapPosition;
            entityFloatingUIButton.Remove();
        }

        /// <summary>
        /// Clearing the cached trigger stops the next Update from showing the Open prompt again on
        /// this tile.
        /// </summary>
        public void OnOpenDoorEvent(object sender, EventArgs args)
        {
            if (cachedPositionsToRevealOnPlayerTile != null)
            {
                OpenDoor(playerPointer.e.PositionTile, cachedPositionsToRevealOnPlayerTile);
                cachedPositionsToRevealOnPlayerTile = null;
            }
        }

        public void OnToggleAIOrderEvent(object sender, EventArgs args)
        {
            if (entityInteractive != null)
            {                
                // Maps an order value of 0 to 1 and 1 to 0.
                entityInteractive.AIOrder = (AIOrder)(1 - (int)entityInteractive.AIOrder);
                entityFloatingUIButton.Remove();
            }
        }

        /// <summary>
        /// The sender must be an EventHandlerComponent and the args a MapElementEventArgs;
        /// otherwise the as-casts yield null and the member accesses throw.
        /// </summary>
        public void OnSetMapElements(object sender, EventArgs _args)
        {
            Entity e = (sender as EventHandlerComponent).EntityOwner;
            MapElementEventArgs args = _args as MapElementEventArgs;
            SetMapElements(e, args.layer, args.val);
        }

        /// <summary>
        /// An armed player gets 500 ammo, the loot entity fades out, and the reference is dropped
        /// so the prompt does not reappear.
        /// </summary>
        public void OnOpenLoot(object sender, EventArgs _args)
        {
            if (entityInteractive != null)
            {
                Entity owner = playerPointer.e;
                if (owner.HasWeapon())
                    owner.AddAmmo(500);
                entityInteractive.FadeAndDie(1000);
                entityInteractive = null;
            }
        }

        /// <summary>
        /// Moves the left and top edges in by a quarter tile (19) and keeps the right and bottom
        /// edges. For example, (140,140,100,100) becomes (159,159,81,81), which covers tiles 2..3
        /// instead of 1..3. Rotated entities are mapped by tile centres inside the rotated polygon,
        /// and clearing Obstacle also clears WallTile.
        /// </summary>
        public void SetMapElements(Entity entity, MapLayer layer, int mapValue)
        {
            List<Point> mapTiles = new List<Point>();

            Rectangle bounds = entity.boundsFromTexture();
            int border = MapTileSizeQuarter;
            bounds.X += border;
            bounds.Y += border;
            bounds.Width -= border;
            bounds.Height -= border;

            if (0.0f != entity.Rotation)
            {
                Polygon poly = SpatialHelper.Rotated(bounds, entity.Origin, entity.Rotation);
                MapTilesFromPolygon(poly, mapTiles);
            }
            else
            {
                MapTilesFromRectangle(bounds, mapTiles);
            }

            foreach (Point mapLocation in mapTiles)
            {
                SetMapElement(layer, mapValue, mapLocation);

                if (MapLayer.Obstacle == layer && 0 == mapValue)
                    SetMapElement(MapLayer.WallTile, NULL_LAYER, mapLocation);
            }
        }


        #endregion

        #region Sub Classes

        /// <summary>
        /// A serialized exit: its tile in this map, plus the map name and tile it leads to.
        /// </summary>
        public class MapAccess
        {
            [ContentSerializer]
            public Point exitPosition;
            [ContentSerializer]
            public string destinationMapName;
            [ContentSerializer]
            public Point destinationMapPosition;

            public MapAccess()
            {
            }

            public MapAccess(Point _exitPosition, string _destinationMapName, Point _destinationMapPosition)
            {
                exitPosition = _exitPosition;
                destinationMapName = _destinationMapName;
                destinationMapPosition = _destinationMapPosition;
            }
        }

        /// <summary>
        /// A serialized reveal region together with the tiles that trigger it; the parameterless
        /// constructor used by the serializer leaves positionsToReveal null until it is loaded.
        /// </summary>
        public class CachedPositionsToReveal
        {
            [ContentSerializer]
            public List<Point> positionsToReveal;
            [ContentSerializer]
            public List<Point> triggerPositions = new List<Point>();

            public CachedPositionsToReveal()
            {
            }

            public CachedPositionsToReveal(Point _triggerPosition, List<Point> _positionsToReveal)
            {
                triggerPositions.Add(_triggerPosition);
                // Copies the list so that callers can reuse their buffer afterwards.
                positionsToReveal = new List<Point>(_positionsToReveal);
            }
        }

        #endregion



        /// <summary>
        /// Each value indexes entityManagers; Max is the number of managers ResetEntityManagers
        /// creates.
        /// </summary>
        public enum EntityManagerTypes
        {
            Backgrounds = 0,
            Props = 1,
            Door = 2,
            MapAccess = 3,
            MapCaptured = 4,
            Collideable = 5,
            Default = 6,
            Corpse = 7,
            Enemies = 8,
            Allies = 9,
            Projectile = 10,
            Max = 11,
        }
    }

}
