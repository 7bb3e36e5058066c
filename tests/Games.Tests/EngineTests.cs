/*
 * Exercises the engine's real classes with xUnit facts grouped by area: value containers and their
 * text round trip, entity lists and how input is routed through them, state machines and their
 * factory, collision shapes and spatial queries, and keyboard and audio behaviour inside a running
 * game. The helpers At, Run and KeyButton build entities and step them with the shared Frame. Each
 * fact builds its own entities and managers, so the static frame is the only state they share. The
 * input and audio facts hold a game in a GameRunner inside a using block, so it is disposed when
 * the fact ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using _Core;
using _Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Games.Tests
{
    // The rules of the engine (002_Code, namespace _Core) that the games rest on, through its real classes.
    public class EngineTests
    {
        /// <summary>
        /// One update step with zero total time and 100 ms elapsed, passed to every Update; the
        /// fading test expects one such step to finish a FadeAndDie(50).
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));

        /// <summary>
        /// The container holds only hitPointsMax of 1, with no boundsRadius or IsCollidable
        /// entries, which the collision fact relies on to get a miss.
        /// </summary>
        static Entity At(string name, float x, float y)
        {
            VariantContainer db = new VariantContainer();
            db.Set(VariantCommonNames.hitPointsMax, new Variant(1));
            Entity entity = new Entity(name, db);
            entity.Position = new Vector2(x, y);
            return entity;
        }

        // A state's timer may skip a frame: three frames let every state act at least once.
        static void Run(Entity entity)
        {
            for (int i = 0; i < 3; ++i)
                entity.Update(Frame);
        }

        // An entity whose EventOnKeyPressComponent fires on Enter while highlighted, counting in hits[index].
        static Entity KeyButton(int[] hits, int index, bool highlighted)
        {
            // The handler added below counts each raised OnClick, so after one press the hits
            // array shows which buttons acted.
            Entity button = new Entity("button" + index);
            button.Add(new EventOnKeyPressComponent(button, Keys.Enter, Event.OnClick));
            button.UiState = highlighted ? UiState.Highlighted : UiState.Unhighlighted;
            button.AddEvent(Event.OnClick, delegate { hits[index]++; });
            return button;
        }

        #region containers

        [Fact]
        public void GenericContainerGetOfAnAbsentKeyIsNullSetOverwritesAndCopiesAreIndependent()
        {
            VariantContainer original = new VariantContainer();
            // An absent key gives null from Get and false from ContainsKey rather than throwing.
            Assert.Null(original.Get("speed"));
            Assert.False(original.ContainsKey("speed"));
            original.Set("speed", new Variant(1.5f));
            // The second Set replaces the first, so the read below gives 2.5 rather than 1.5.
            original.Set("speed", new Variant(2.5f));
            Assert.Equal(2.5f, original.GetFloat("speed"));

            // The copy must be a separate map: writing 9 and adding "extra" to it leaves the
            // original at 2.5 with no "extra".
            VariantContainer copy = new VariantContainer(original);
            copy.Set("speed", new Variant(9f));
            copy.Set("extra", new Variant(1));
            Assert.Equal(2.5f, original.GetFloat("speed"));
            Assert.False(original.ContainsKey("extra"));

            copy.Remove("speed");
            Assert.Null(copy.Get("speed"));
            // A typed read of a removed key falls back to 0 while Get gives null.
            Assert.Equal(0f, copy.GetFloat("speed"));
            copy.Clear();
            Assert.False(copy.ContainsKey("extra"));
            // Clearing the copy leaves the original's entries in place.
            Assert.True(original.ContainsKey("speed"));

            Database database = new Database();
            Assert.Null(database.Get(AudioRandomContainerDB.key));
            AudioRandomContainerDB audioDB = new AudioRandomContainerDB();
            // Storing under audioDB.Key() and looking up the static AudioRandomContainerDB.key
            // only returns the same object if the two keys match.
            database.Set(audioDB.Key(), audioDB);
            Assert.Same(audioDB, database.Get(AudioRandomContainerDB.key));
        }

        [Fact]
        public void VariantContainerWritesAndReadsBackThroughIStorageUser()
        {
            VariantContainer saved = new VariantContainer();
            saved.Set(VariantCommonNames.Supplies, new Variant(7));
            saved.Set("capturedZone", new Variant(true));
            saved.Set("name", new Variant("Campaign0"));
            saved.Set("volume", new Variant(0.1f));

            MemoryStream stream = new MemoryStream();
            // The fourth argument keeps the MemoryStream open when the writer is disposed, and
            // disposing the writer flushes its buffer into the stream before it is rewound.
            using (StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.UTF8, 1024, true))
                saved.Write(writer);
            // Rewinds so the reader starts at the first written byte.
            stream.Position = 0;

            VariantContainer loaded = new VariantContainer();
            // This key is gone after Read, which shows that Read replaces the container's contents
            // instead of merging into them.
            loaded.Set("stale", new Variant(1));
            using (StreamReader reader = new StreamReader(stream))
                loaded.Read(reader);

            Assert.Equal(7, loaded.GetInt(VariantCommonNames.Supplies));
            Assert.True(loaded.GetBool("capturedZone"));
            Assert.Equal("Campaign0", loaded.GetString("name"));
            // 0.1f is compared exactly, so the written text must carry enough digits to parse back
            // to the same float.
            Assert.Equal(0.1f, loaded.GetFloat("volume"));
            Assert.False(loaded.ContainsKey("stale"));
            Assert.Null(loaded.Get("missing"));
        }

        #endregion

        #region entity lists

        [Fact]
        public void EntityManagerUpdateDropsEntitiesThatAskedToBeDeletedAndUpdatesThoseAddedDuringTheLoop()
        {
            EntityManager manager = new EntityManager();
            Entity survivor = new Entity("survivor");
            Entity flagged = new Entity("flagged");
            // Flagged for deletion before the first update, so it is absent afterwards.
            flagged.State.deleteMe(true);
            Entity fading = new Entity("fading");
            // After one 100 ms frame this entity is expected to be gone yet to have been
            // initialised first.
            fading.FadeAndDie(50);
            Entity child = new Entity("child");
            Entity spawner = new Entity("spawner");
            // The child is added from the spawner's OnCreate handler while the manager is
            // mid-update, and is expected to be initialised in that same call and kept after the
            // entities already present.
            spawner.AddEvent(Event.OnCreate, delegate { manager.Add(child); });
            manager.AddRange(new Entity[] { survivor, flagged, fading, spawner });

            manager.Update(Frame);

            // The remaining entities keep their insertion order, and the one added during the loop
            // comes last.
            Assert.Equal(new Entity[] { survivor, spawner, child }, manager.ToArray());
            Assert.True(child.State.initialised());
            Assert.True(fading.State.initialised());
        }

        [Fact]
        public void HandleInputStopsAtTheFirstEntityAndTheFirstManagerThatHandleIt()
        {
            InputState input = new InputState(Vector2.One);
            // Only the PC player's current keyboard state is set, holding Enter.
            input.CurrentKeyboardStates[(int)InputState.PlayerIndexPC] = new KeyboardState(Keys.Enter);
            int[] hits = new int[4];

            EntityManager hud = new EntityManager();
            hud.Add(KeyButton(hits, 0, false));
            hud.Add(KeyButton(hits, 1, true));
            hud.Add(KeyButton(hits, 2, true));
            EntityManager world = new EntityManager();
            world.Add(KeyButton(hits, 3, true));
            EntityManagerContainer managers = new EntityManagerContainer();
            managers.Add(hud);
            managers.Add(world);

            Assert.True(managers.HandleInput(input));
            // Unhighlighted button 0 ignores Enter and button 1 handles it, so button 2 is
            // skipped. The world manager is never reached because the HUD manager reported the
            // input handled.
            Assert.Equal(new int[] { 0, 1, 0, 0 }, hits);

            hud[1].UiState = UiState.Unhighlighted;
            hud[2].UiState = UiState.Unhighlighted;
            // With no highlighted HUD button the HUD handles nothing, so the container moves on to
            // the world manager and its button counts.
            Assert.True(managers.HandleInput(input));
            Assert.Equal(new int[] { 0, 1, 0, 1 }, hits);

            world[0].UiState = UiState.Unhighlighted;
            // With no highlighted button anywhere, every manager declines and HandleInput returns
            // false.
            Assert.False(managers.HandleInput(input));

            Assert.Equal(EntityManagerContainer.EntityManagerTypes.Enemies, EntityManagerContainer.FromString("Enemies"));
            // A name that matches no manager type maps to Max rather than throwing.
            Assert.Equal(EntityManagerContainer.EntityManagerTypes.Max, EntityManagerContainer.FromString("Nowhere"));
        }

        #endregion

        #region finite state machine

        [Fact]
        public void FiniteStateMachineSwitchesOnItsEventsKeepsItsStateOnUnknownOnesAndStopsOnNull()
        {
            EntityManager first = new EntityManager();
            first.Add(At("a", 100, 100));
            EntityManager second = new EntityManager();
            Entity b = At("b", 500, 100);
            second.Add(b);
            FsmStateTransitionTable table = new FsmStateTransitionTable();
            // Each event leads to a state that seeks the nearest entity in a different manager, so
            // PositionOfInterest shows which state is active: (100,100) from first, (500,100) from
            // second.
            table.Add(FsmEvent.MoveTowardsNearestEntity, new MoveTowardsNearestEntityState(first));
            table.Add(FsmEvent.MoveAccelerateTowardsNearestEntity, new MoveTowardsNearestEntityState(second));

            Entity hunter = At("hunter", 10, 10);
            hunter.Add(new FiniteStateMachineComponent(hunter, table, FsmEvent.MoveTowardsNearestEntity));
            Run(hunter);
            Assert.Equal(new Vector2(100, 100), hunter.PositionOfInterest);

            hunter.SetFsmState(FsmEvent.MoveAccelerateTowardsNearestEntity);
            Run(hunter);
            Assert.Equal(new Vector2(500, 100), hunter.PositionOfInterest);

            // EnemyIdle has no entry in the table, so the machine stays in the second state and
            // follows b to its new position.
            hunter.SetFsmState(FsmEvent.EnemyIdle);
            b.Position = new Vector2(600, 200);
            Run(hunter);
            Assert.Equal(new Vector2(600, 200), hunter.PositionOfInterest);

            // A null event stops the machine: b moves again but PositionOfInterest stays at
            // (600,200).
            hunter.SetFsmState(null);
            b.Position = new Vector2(700, 300);
            Run(hunter);
            Assert.Equal(new Vector2(600, 200), hunter.PositionOfInterest);
        }

        [Fact]
        public void FiniteStateMachineFactoryGivesAnEntityOnlyTheBehavioursItKnows()
        {
            EntityManager allies = new EntityManager();
            allies.Add(At("ally", 20, 20));
            EntityManager enemies = new EntityManager();
            enemies.Add(At("zombie", 300, 300));
            Entity owner = At("owner", 10, 10);

            // Unknown names fail, and BounceInsideScreenBounds, though a defined behaviour, also
            // returns false here; neither call makes the owner an AI.
            Assert.False(FiniteStateMachineFactory.Create("Nonsense", owner, allies, enemies));
            Assert.False(FiniteStateMachineFactory.Create(FsmBehaviour.BounceInsideScreenBounds.ToString(), owner, allies, enemies));
            Assert.False(owner.IsAI());

            Assert.True(FiniteStateMachineFactory.Create(FsmBehaviour.MoveTowardsNearestEntity.ToString(), owner, allies, enemies));
            Assert.True(owner.IsAI());
            Run(owner);
            // The zombie at (300,300) is chosen although the ally at (20,20) is far nearer to the
            // owner at (10,10), so this behaviour seeks among the enemies manager.
            Assert.Equal(new Vector2(300, 300), owner.PositionOfInterest);
        }

        #endregion

        #region collision shapes and spatial helpers

        [Fact]
        public void CollisionShapesHitInsideTheirEdgeAndMissOnIt()
        {
            Rectangle box = new Rectangle(0, 0, 20, 20);
            // Against the 20x20 box with radius 6, a centre at x = -5 is 5 from the left side and
            // hits. At x = -6 it is exactly 6 away and misses, so touching does not count.
            Assert.True(new Circle(new Vector2(-5, 10), 6).Intersects(box));
            Assert.False(new Circle(new Vector2(-6, 10), 6).Intersects(box));
            // Near the corner (20,20), the centre (24,24) is about 5.66 away, under 6, and hits;
            // (25,25) is about 7.07 away and misses.
            Assert.True(new Circle(new Vector2(24, 24), 6).Intersects(box));
            Assert.False(new Circle(new Vector2(25, 25), 6).Intersects(box));

            VariantContainer db = new VariantContainer();
            db.Set(VariantCommonNames.boundsRadius, new Variant(10f));
            db.Set(VariantCommonNames.IsCollidable, new Variant(true));
            Entity a = new Entity("a", db);
            a.Position = new Vector2(100, 100);
            Entity b = new Entity("b", db);
            b.Position = new Vector2(119, 100);
            // Both radii are 10, so the centres must be under 20 apart: 19 hits, and 20 only
            // touches and misses.
            Assert.True(a.BoundsIntersects(b));
            b.Position = new Vector2(120, 100);
            Assert.False(a.BoundsIntersects(b));
            // The entity from At lacks both boundsRadius and IsCollidable and misses even at the
            // same position.
            Assert.False(a.BoundsIntersects(At("ghost", 100, 100)));

            // a 40x20 box turned a quarter about its centre, as the map marks a rotated obstacle's tiles
            Polygon turned = SpatialHelper.Rotated(new Rectangle(0, 0, 40, 20), new Vector2(20, 10), MathHelper.PiOver2);
            // Turned a quarter about (20,10), the box spans x 10 to 30 and y -10 to 30. (20,28)
            // lies inside it, and (35,10), inside the unturned box, lies outside.
            Assert.True(turned.PointInPolygon(new Point(20, 28)));
            Assert.False(turned.PointInPolygon(new Point(35, 10)));
        }

        [Fact]
        public void SpatialHelperFindsTheNearestVisibleEntityAndRangesAreStrict()
        {
            EntityManager entities = new EntityManager();
            Entity hidden = At("hidden", 1, 0);
            hidden.State.isVisibleToGame(false);
            Entity near = At("near", 0, 50);
            Entity far = At("far", 0, 80);
            // Far comes first and hidden is closest, so the answer is neither the first entry nor
            // the closest one.
            entities.AddRange(new Entity[] { far, hidden, near });

            // Hidden, only 1 away, is skipped in favour of near at 50.
            Assert.Same(near, SpatialHelper.GetNearest(Vector2.Zero, entities));
            Assert.Null(SpatialHelper.GetNearest(Vector2.Zero, (EntityManager)null));
            // (30,40) is exactly 50 from the origin: a range of 50.01 includes it and 50 does not,
            // so the test is strictly less-than.
            Assert.True(SpatialHelper.WithinRange(Vector2.Zero, new Vector2(30, 40), 50.01f));
            Assert.False(SpatialHelper.WithinRange(Vector2.Zero, new Vector2(30, 40), 50f));
            // an entity that cannot turn keeps its heading
            Assert.Equal(1f, SpatialHelper.TurnToFace(Vector2.Zero, Vector2.UnitY, 1f, 0f));

            // a shot hits the entity nearest its muzzle, never a hidden one
            VariantContainer db = new VariantContainer();
            db.Set(VariantCommonNames.boundsRadius, new Variant(5f));
            Entity front = new Entity("front", db);
            front.Position = new Vector2(0, 50);
            Entity back = new Entity("back", db);
            back.Position = new Vector2(0, 80);
            Entity ghost = new Entity("ghost", db);
            ghost.Position = new Vector2(20, 20);
            ghost.State.isVisibleToGame(false);
            List<Entity> targets = new List<Entity> { back, ghost, front };
            // Along x = 0 from the origin, front's circle (radius 5 at y 50) comes before back's
            // at y 80. Shooting from y 100 toward the origin reverses that.
            Assert.Same(front, SpatialHelper.GetNearestIntersectingEntity(Vector2.Zero, new Vector2(0, 100), targets));
            Assert.Same(back, SpatialHelper.GetNearestIntersectingEntity(new Vector2(0, 100), Vector2.Zero, targets));
            // The segment at x = 20 passes through the hidden ghost at (20,20) and stays 20 from
            // front and back, beyond their radius of 5, so nothing is hit.
            Assert.Null(SpatialHelper.GetNearestIntersectingEntity(new Vector2(20, 0), new Vector2(20, 100), targets));
        }

        [Fact]
        public void SpatialHelperRectanglesScreenAndGridLines()
        {
            Rectangle wall = new Rectangle(0, 0, 20, 20);
            // A box starting at x = 20 only touches the wall's right edge, so the depth is zero.
            Assert.Equal(Vector2.Zero, SpatialHelper.GetIntersectionDepth(new Rectangle(20, 0, 10, 10), wall));
            Vector2 depth = SpatialHelper.GetIntersectionDepth(new Rectangle(15, 8, 10, 10), wall);
            // The expected values match a centre-based depth. The centres are (20,13) and (10,10),
            // and the half sizes sum to 15 on each axis, giving 15 - 10 = 5 across and 15 - 3 = 12
            // down.
            Assert.Equal(new Vector2(5, 12), depth);
            // Shifting the box right by the X depth puts it at x = 20, touching the wall, so the
            // depth returns to zero.
            Assert.Equal(Vector2.Zero, SpatialHelper.GetIntersectionDepth(new Rectangle(15 + (int)depth.X, 8, 10, 10), wall));

            // The screen is half-open: Width - 1 and Height - 1 are on it, while Width and -1 are
            // off it.
            Assert.True(SpatialHelper.IsOnScreen(new Vector2(Resolution.Width - 1, Resolution.Height - 1)));
            Assert.False(SpatialHelper.IsOnScreen(new Vector2(Resolution.Width, 0)));
            Assert.False(SpatialHelper.IsOnScreen(new Vector2(-1, 0)));

            List<Point> line = new List<Point>();
            SpatialHelper.BresenhamLine(new Point(3, 4), new Point(0, 0), line);
            // From (3,4) to (0,0) the longer axis has 4 steps, so the line holds 5 points with
            // both ends included, even though it runs backwards.
            Assert.Equal(5, line.Count);
            Assert.Contains(new Point(3, 4), line);
            Assert.Contains(new Point(0, 0), line);
            // Each step moves Y by exactly one and X by at most one, so the line has no gaps or
            // repeated rows.
            for (int i = 1; i < line.Count; ++i)
                Assert.True(Math.Abs(line[i].X - line[i - 1].X) <= 1 && Math.Abs(line[i].Y - line[i - 1].Y) == 1);
        }

        #endregion

        #region input and audio (a game in the process)

        [Fact]
        public void IsNewKeyPressIsTrueOnlyOnTheFrameAPlayersKeyGoesDown()
        {
            using (GameRunner run = new GameRunner(new ChristmasCarnageMain()))
            {
                InputState input = GameBase.ptr.InputState;
                // The key is pressed before Step and checked after it, so the step is what brings
                // the new key state into InputState.
                run.KeyDown(Keys.Space);
                run.Step();
                Assert.True(input.IsNewKeyPress(Keys.Space));
                // Space also counts as select, while Enter, not held, is no new press.
                Assert.True(input.IsSelectEnter());
                Assert.False(input.IsNewKeyPress(Keys.Enter));
                run.Step();
                // Held across a second step, Space is no longer a new press but is still down.
                Assert.False(input.IsNewKeyPress(Keys.Space));
                Assert.False(input.IsSelectEnter());
                Assert.True(input.IsKeyPress(Keys.Space));
                run.KeyUp(Keys.Space);
                run.Step();
                Assert.False(input.IsKeyPress(Keys.Space));
                run.KeyDown(Keys.Space);
                run.Step();
                // After a release and another step, pressing Space again is new once more.
                Assert.True(input.IsNewKeyPress(Keys.Space));
                run.KeyUp(Keys.Space);
                run.Step();
            }
        }

        [Fact]
        public void AudioSwitchesSilenceSoundsPauseMusicAndCurrentMusicNamesThePlayingTrack()
        {
            using (GameRunner run = new GameRunner(new ChristmasCarnageMain()))
            {
                AudioManager audio = new AudioManager();
                audio.SoundEffectsEnabled = false;
                audio.PlaySound("coins_dropping");
                // With sound effects disabled, PlaySound leaves nothing playing; after enabling
                // them, the same call plays.
                Assert.False(audio.IsPlayingAnySound());
                audio.SoundEffectsEnabled = true;
                audio.PlaySound("coins_dropping");
                Assert.True(audio.IsPlayingAnySound());

                audio.PlayMusic("Interloper", true);
                Assert.Equal("Interloper", audio.CurrentMusic);
                SoundEffectInstance track = (SoundEffectInstance)GameRunner.Field(audio, "music");
                // Requesting the track already playing leaves the "music" member holding the same
                // instance rather than a new one.
                audio.PlayMusic("Interloper", true);
                Assert.Same(track, GameRunner.Field(audio, "music"));
                Assert.Equal(SoundState.Playing, track.State);

                audio.MusicEnabled = false;
                // Disabling music takes that instance out of Playing, and re-enabling plays the
                // same instance again.
                Assert.NotEqual(SoundState.Playing, track.State);
                audio.MusicEnabled = true;
                Assert.Equal(SoundState.Playing, track.State);

                audio.StopMusic();
                // Stopping clears CurrentMusic to an empty string.
                Assert.Equal(string.Empty, audio.CurrentMusic);

                // a track played once ends, and the games then pick the next one
                audio.PlayMusic("Night Cave");
                Assert.Equal("Night Cave", audio.CurrentMusic);
                // The 400 ms real-time sleep is expected to outlast this once-played track, and
                // the Update that follows notices it has ended and clears CurrentMusic.
                Thread.Sleep(400);
                audio.Update(Frame);
                Assert.Equal(string.Empty, audio.CurrentMusic);
            }
        }

        #endregion
    }
}
