/*
 * Exercises engine parts through xUnit facts, running graphics, content and audio work on the game
 * thread through GameHost.Do or GameHost.Get after GameHost.Start, then asserting back on the test
 * thread. Drawn renders a callback into a cleared 64x64 target between SpriteBatch Begin and End
 * and returns its pixels row by row, so pixel (x, y) is px[y * 64 + x]. Sheet builds sheets of 8x8
 * frames from (x, hold) pairs, and Field reads non-public fields by reflection where no public
 * member shows the state. The tests share engine statics such as GameData.SPRITEBATCH, the virtual
 * camera, SoundManager.listenerPoint and TriggerManager, so the class joins the "Engine"
 * collection and xUnit runs its tests one at a time with the other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.particleSystem;
using DaldeRio.engineCore.render;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.utils.tweens;
using dataClasses.levelStructure;
using dataClasses.spriteSheetData;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BrabeVik.Tests
{
    /// <summary>Engine parts the game itself never calls, used as their code sets out.</summary>
    [Collection("Engine")]
    public class EnginePartsTests
    {
        /// <summary>A sheet on a content texture, one frame per (x, hold).</summary>
        static SpriteSheet Sheet(string key, string graphic, params int[] xHold)
        {
            // Values are read in pairs, and the integer division drops an odd trailing value, so
            // five values give two frames.
            var frames = new SpriteSheetAnimationData[xHold.Length / 2];
            for (int i = 0; i < frames.Length; i++) frames[i] = new SpriteSheetAnimationData { x = xHold[2 * i], frameHold = xHold[2 * i + 1], width = 8, height = 8 };
            // Every frame is 8x8 and the end action is "loop"; a test that needs another end
            // action edits data afterwards, as the held-sheet test does with "hold".
            return new SpriteSheet { Path = "test", Key = key, data = new SpriteSheetData { graphicPath = graphic, animationEndAction = "loop", animation = frames } };
        }

        /// <summary>Runs draw on the game thread into a blank 64x64 target and reads it back.</summary>
        static Color[] Drawn(Action draw)
        {
            var px = new Color[64 * 64];
            GameHost.Do(() =>
            {
                var gd = GameHost.Game.GraphicsDevice;
                // The target is disposed when the block ends, so the readback has to happen inside
                // it.
                using (var rt = new RenderTarget2D(gd, 64, 64))
                {
                    gd.SetRenderTarget(rt);
                    // Clearing to Transparent lets assertions tell untouched pixels, with alpha 0,
                    // from drawn ones.
                    gd.Clear(Color.Transparent);
                    // The shared batch is opened here, so draw callbacks only queue draws and must
                    // not call Begin or End themselves.
                    GameData.SPRITEBATCH.Begin();
                    draw();
                    GameData.SPRITEBATCH.End();
                    // The target is unbound before GetData, so it is read back as a plain texture
                    // rather than while it is still the device's render target.
                    gd.SetRenderTarget(null);
                    rt.GetData(px);
                }
            });
            return px;
        }

        /// <summary>
        /// Only fields declared on the runtime type are searched, so a private field of a base
        /// class is not found; an unknown name makes GetField return null and GetValue then throws
        /// NullReferenceException.
        /// </summary>
        static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o);

        /// <summary>
        /// Exposes the inherited rect so the test can see which source frame the tile picked.
        /// </summary>
        class Tile : AnimatedTile { public Rectangle Frame => rect; }

        [Fact]
        public void TilesDrawTheirFramesFromTheSheet()
        {
            GameHost.Start();
            // A 16x8 image cut into 4x4 tiles has 4 columns and 2 rows, so 8 tiles and gids 10 to
            // 17: 17 is in the set and 18 is not.
            var set = new TileSet { firstGID = 10, tileWidth = 4, tileHeight = 4 };
            GameHost.Do(() => set.image = new Texture2D(GameHost.Game.GraphicsDevice, 16, 8));
            Assert.True(set.hasGid(17));
            Assert.False(set.hasGid(18));
            // Gid 16 is local index 6, which is column 6 % 4 = 2 and row 6 / 4 = 1, so the
            // expected rect starts at (2 * 4, 1 * 4) = (8, 4).
            Assert.Equal(new Rectangle(8, 4, 4, 4), set.getRect(set.fromGid(16)));
            // With margin 1 and spacing 2, columns start at x 1 and 7 (a third at 13 would end at
            // 17, past 16), and only the row at y 1 fits in 8 pixels, so there are two tiles and
            // gid 3 is out of range.
            var spaced = new TileSet { firstGID = 1, tileWidth = 4, tileHeight = 4, margin = 1, spacing = 2 };
            GameHost.Do(() => spaced.image = new Texture2D(GameHost.Game.GraphicsDevice, 16, 8));
            Assert.False(spaced.hasGid(3));
            // Index 1 lies at x = margin + 1 * (tileWidth + spacing) = 1 + 6 = 7, and y = margin =
            // 1.
            Assert.Equal(new Rectangle(7, 1, 4, 4), spaced.getRect(1));

            var tile = new Tile();
            // The static animation counter is set before the sheet is applied, and the assertion
            // below expects the tile to start on the second frame, the one at x 8.
            AnimatedTile.tileAnimationI = 1;
            GameHost.Do(() => tile.useSpriteSheet(Sheet("anim", "tex/white", 0, 1, 8, 1)));
            Assert.Equal(8, tile.Frame.X);
            var cell = new TileObject { tile = tile };
            // The 8x8 frame drawn at (20, 30) covers x 20 to 27, so x 20 is white and x 28, just
            // past its right edge, stays transparent.
            var px = Drawn(() => cell.render(new Vector2(20, 30)));
            Assert.Equal(Color.White, px[30 * 64 + 20]);
            Assert.Equal(Color.Transparent, px[30 * 64 + 28]);
        }

        [Fact]
        public void TiledImageRepeatsItsTextureOverItsRegionOnly()
        {
            GameHost.Start();
            Texture2D tex = null;
            GameHost.Do(() => { tex = new Texture2D(GameHost.Game.GraphicsDevice, 8, 8); var c = new Color[64]; Array.Fill(c, Color.Red); tex.SetData(c); });
            // The entity sits 10 pixels right of and below the virtual camera and is expected to
            // appear at (10, 10) on the target, so drawing is offset by the camera.
            var image = new TiledImage(new Entity(GameData.virtualCam.X + 10, GameData.virtualCam.Y + 10), tex, 20, 12);
            var px = Drawn(image.render);
            // The 20x12 region covers x 10 to 29 and y 10 to 21; three 8-pixel repeats would reach
            // x 33, so red at (29, 21) and transparent at (30, 21) and (29, 22) show the repeats
            // are cut off at the region's edges.
            Assert.Equal(Color.Red, px[10 * 64 + 10]);
            Assert.Equal(Color.Red, px[21 * 64 + 29]);
            Assert.Equal(Color.Transparent, px[21 * 64 + 30]);
            Assert.Equal(Color.Transparent, px[22 * 64 + 29]);
        }

        [Fact]
        public void CollisionLayerMakesSolidTilesOfTheCollisionKey()
        {
            GameHost.Start();
            // Three tiles in a row; the first has no sheet at all, only the other two get
            // collision keys.
            var tiles = new TileObject[3, 1];
            GameHost.Do(() =>
            {
                for (int x = 0; x < 3; x++) tiles[x, 0] = new TileObject { tile = new AnimatedTile() };
                // The mover is expected to stop at 190, flush against x 200 where the third tile
                // starts with 100-pixel tiles, so along this move only the tile keyed "|2" stops
                // it and the "|1" tile is passed.
                tiles[1, 0].tile.useSpriteSheet(Sheet("misc/collisionTemp|1", "tex/white", 0, 1));
                tiles[2, 0].tile.useSpriteSheet(Sheet("misc/collisionTemp|2", "tex/white", 0, 1));
            });
            var layer = new CollisionLayer(tiles);
            var mover = new Probe(0, 40, "P");
            var w = new World();
            w.add(layer); w.add(mover);
            w.updateLists();
            mover.moveBy(250, 0, new List<string> { CollisionLayer.TYPE });
            Assert.Equal(190, mover.X);
        }

        /// <summary>
        /// Records the first entity it touches and fires that entity's triggers once.
        /// </summary>
        class Enterer : Entity
        {
            public Entity zone;
            public Enterer() { setHitbox(10, 10); }
            public override bool moveCollideX(Entity e)
            {
                // The assignment inside the call makes later contacts in the same move skip, so
                // the triggers fire only once.
                if (zone == null) TriggerManager.callTrigger(zone = e);
                // Returning false lets the move carry on through the zone instead of stopping at
                // its edge.
                return false;
            }
        }

        [Fact]
        public void EnteringAZoneTriggersTheNamedEntities()
        {
            // The trigger dictionary is static, so it is emptied first to keep earlier
            // registrations out of this test.
            TriggerManager.clearDictionary();
            var zone = new ZoneEntity(50, 0);
            zone.setSize(20, 20);
            var door = new TriggerableEntity(200, 0) { name = "door" };
            var other = new TriggerableEntity(300, 0) { name = "other" };
            var mover = new Enterer();
            TriggerManager.addTrigger(zone, new List<string> { "door" });
            var w = new World();
            w.add(zone); w.add(door); w.add(other); w.add(mover);
            w.updateLists();
            // Because Enterer never blocks, the mover travels the full 100 pixels through the
            // zone, which spans x 50 to 69.
            mover.moveBy(100, 0, new List<string> { ZoneEntity.TYPE }, true);
            Assert.Equal(100, mover.X);
            Assert.Same(zone, mover.zone);
            Assert.False(door.triggerValue);
            Assert.True(other.triggerValue);
        }

        [Fact]
        public void LightRendererLightsTheSceneAroundEachLight()
        {
            GameHost.Start();
            Color lit = default, dark = default;
            GameHost.Do(() =>
            {
                var gd = GameHost.Game.GraphicsDevice;
                using (var scene = new RenderTarget2D(gd, GameData.bufferWidth, GameData.bufferHeight))
                using (var target = new RenderTarget2D(gd, GameData.bufferWidth, GameData.bufferHeight))
                {
                    gd.SetRenderTarget(scene);
                    gd.Clear(Color.White);
                    // A red light on a white scene, placed at the same point that is sampled below
                    // as the lit pixel.
                    var lights = new List<LightData> { new LightData { position = new Vector2(320, 360), scale = new Vector2(2, 2), color = Color.Red, sourcePath = "fx/lightCast_circle" } };
                    LightRenderer.getInstance().init(gd, GameData.SPRITEBATCH);
                    // The ambient colour (40, 40, 40) is what the pixel far from the light at x
                    // 900 is expected to keep, while under the light the red channel rises to 255
                    // and green and blue stay at 40.
                    LightRenderer.getInstance().draw(target, scene, lights, new Color(40, 40, 40), false);
                    gd.SetRenderTarget(null);
                    var px = new Color[1];
                    // Only single pixels are read back by passing a 1x1 rectangle, instead of
                    // copying the whole buffer.
                    target.GetData(0, new Rectangle(320, 360, 1, 1), px, 0, 1);
                    lit = px[0];
                    target.GetData(0, new Rectangle(900, 360, 1, 1), px, 0, 1);
                    dark = px[0];
                }
            });
            Assert.Equal(new Color(255, 40, 40), lit);
            Assert.Equal(new Color(40, 40, 40), dark);
        }

        class Deco : DecoEntity
        {
            public int updates;
            /// <summary>
            /// Places the deco at (4, 4).
            /// </summary>
            public Deco() : base(4, 4) { }
            /// <summary>
            /// Counts update calls, so the test can show the world never calls it.
            /// </summary>
            public override void update() { updates++; }
        }

        [Fact]
        public void DecoWorldDrawsDecoWithTheXboxSheetAndNeverUpdatesIt()
        {
            GameHost.Start();
            var deco = new Deco();
            var w = new DecoWorld();
            GameHost.Do(() =>
            {
                // The normal and XBOX keys name different frames, so the key that ends up on the
                // render object shows which pair was used; "Slider" below means the XBOX pair,
                // matching GameData.XBOX being true in the logger test.
                deco.spriteSheetPath = "ui/UI_PrimaryXML";
                deco.spriteSheetKey = "SliderBar";
                deco.spriteSheetPathXBOX = "ui/UI_PrimaryXML";
                deco.spriteSheetKeyXBOX = "Slider";
                deco.renderObject.relative = false;
                w.add(deco);
                // preUpdate commits the add, and the width of 16 asserted below comes from the
                // chosen frame.
                w.preUpdate();
                w.update();
            });
            Assert.Equal("Slider", deco.renderObject.keyString);
            Assert.Equal(16u, deco.Width);
            Assert.Equal(0, deco.updates);
            var px = Drawn(w.render);
            // The deco at x 4 with width 16 covers x 4 to 19, so x 10 is drawn and x 30 is not.
            Assert.NotEqual(Color.Transparent, px[20 * 64 + 10]);
            Assert.Equal(Color.Transparent, px[20 * 64 + 30]);
        }

        [Fact]
        public void AnimationEndCallbackMayStartAHeldSheetFromItsFirstFrame()
        {
            GameHost.Start();
            var e = new Entity(0, 0);
            var held = Sheet("held", "tex/white", 0, 1, 8, 1);
            // Two frames with "hold", so the animation stops on its last frame and reports locked.
            held.data.animationEndAction = "hold";
            GameHost.Do(() =>
            {
                e.renderObject.useSpriteSheet(Sheet("once", "tex/white", 0, 1));
                // The callback runs when the one-frame "once" sheet ends and swaps in the held
                // sheet.
                e.renderObject.setCallback(() => e.renderObject.useSpriteSheet(held));
                // A single setupRender ends the one-frame sheet with hold 1; the assertions expect
                // the callback's new sheet to start at frame 0 and not be locked.
                e.renderObject.setupRender();
            });
            Assert.Same(held, e.renderObject.spriteSheet);
            Assert.Equal(0, e.renderObject.animationFrame);
            Assert.False(e.renderObject.locked);
            // Two more steps move the held sheet to its last frame, 1, where "hold" locks it.
            e.renderObject.setupRender();
            e.renderObject.setupRender();
            Assert.Equal(1, e.renderObject.animationFrame);
            Assert.True(e.renderObject.locked);
        }

        [Fact]
        public void ParticleEmitterMovesIntoItsParticleWorldAndKeepsItsParticles()
        {
            GameHost.Start();
            var placed = new World();
            var particles = new World();
            // The emitter is added to one world but names another as its particle world; lifeMin
            // and lifeMax both 10 fix each particle's life.
            var emitter = new ParticleBoss { particleWorld = particles, spriteSheetPath = new[] { "test/particles/smokeXML" }, spriteSheetKey = new[] { "SMOKE_1" }, lifeMin = 10, lifeMax = 10, killOnAnimationEnd = true };
            GameHost.Do(() =>
            {
                placed.add(emitter);
                // Committing the add to placed is the point where the emitter is expected to move
                // itself over to particles, leaving placed with a count of 0.
                placed.updateLists();
                particles.updateLists();
                // burst(1) spawns one particle into the particle world, and the next updateLists
                // commits it.
                emitter.burst(1);
                particles.updateLists();
                particles.update();
                particles.update();
                // After two updates and a final commit, the particle is expected to still be
                // listed under "PARTICLE".
                particles.updateLists();
            });
            Assert.Same(particles, emitter.world);
            Assert.Equal(0u, placed.count);
            Assert.NotEmpty(particles.entities["PARTICLE"]);
        }

        [Fact]
        public void EmitterPlaysItsSoundWhileInTheWorldAndMovesIt()
        {
            GameHost.Start();
            var emitter = new SoundEmitter(700, 360) { soundID = "FX_Menu_buttonBack" };
            var w = new World();
            PositionalSound sound = null;
            GameHost.Do(() =>
            {
                w.add(emitter);
                w.updateLists();
                // The private sound is expected to exist once the emitter's add has been
                // committed.
                sound = (PositionalSound)Field(emitter, "_emitSound");
                emitter.X = 800;
                // The entity is moved before the update, and the update is expected to carry the
                // new x of 800 over to the sound.
                w.update();
            });
            Assert.Equal("FX_Menu_buttonBack", sound.Name());
            Assert.Equal(new Vector2(800, 360), sound.Position);
            GameHost.Do(() => { w.remove(emitter); w.updateLists(); });
            // Committing the removal is expected to clear the sound field.
            Assert.Null(Field(emitter, "_emitSound"));
        }

        [Fact]
        public void PositionalSoundPansTowardItsSideOfTheListener()
        {
            GameHost.Start();
            float right = 0, left = 0;
            GameHost.Do(() =>
            {
                // The sound bank is private and static, so it is read by reflection with a null
                // target.
                var bank = (SoundBank)typeof(SoundManager).GetField("sfxBank", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                var s = new PositionalSound("FX_Menu_buttonBack", 1152, 360, bank, true);
                s.Play();
                var listener = SoundManager.listenerPoint;
                // The listener is moved by hand, and the original point is restored before leaving
                // because SoundManager.listenerPoint is shared by every test.
                SoundManager.listenerPoint = new Vector2(640, 360);
                s.Update();
                // Both expected values equal (sound x - listener x) / 2048: (1152 - 640) / 2048 =
                // 0.25 to the right, and (1152 - 2176) / 2048 = -0.5 to the left.
                right = ((AudioEmitter)Field(s, "_audioEmitter")).Position.X;
                SoundManager.listenerPoint = new Vector2(2176, 360);
                s.Update();
                left = ((AudioEmitter)Field(s, "_audioEmitter")).Position.X;
                SoundManager.listenerPoint = listener;
                s.Stop();
            });
            Assert.Equal(0.25f, right);
            Assert.Equal(-0.5f, left);
        }

        [Fact]
        public void MultiVarTweenMovesFloatPropertiesTogetherAndCompletes()
        {
            var w = new World();
            // The first update makes w the current FP.world, so the tween created below is
            // advanced by w.update.
            w.update();
            var e = new Entity(100, 0);
            int done = 0;
            var t = new MultiVarTween(() => done++, Tween.ONESHOT);
            // The tween moves X from 100 to 400 and Y from 0 to 40 over 100 time units, eased by x
            // * x.
            t.tween(e, new List<string> { "X", "Width", "Y" }, new List<float> { 400, 99, 40 }, 100, x => x * x);
            GameData.elapsedTime = 50;
            // At 50 of 100 the eased progress is 0.5 squared = 0.25, so X = 100 + 300 * 0.25 = 175
            // and Y = 40 * 0.25 = 10; Width is a uint property rather than a float and stays 0.
            w.update();
            Assert.Equal(175, e.X, 3);
            Assert.Equal(10, e.Y, 3);
            Assert.Equal(0u, e.Width);
            // A second 50 finishes the tween, so X reaches 400 and the ONESHOT callback has run
            // once.
            w.update();
            Assert.Equal(400, e.X, 3);
            Assert.Equal(1, done);
            // One name with no target values is expected to leave the tween inactive rather than
            // start it.
            t.tween(e, new List<string> { "X" }, new List<float>(), 100);
            Assert.False(t.active);
        }

        [Fact]
        public void PixelmaskCollidesOnlyWithItsSolidPixels()
        {
            GameHost.Start();
            CollisionEntity solid = null, other = null, clear = null;
            GameHost.Do(() =>
            {
                // Two masks come from white sheets and one from a clear sheet; all are 8x8, as the
                // width check below shows.
                solid = new CollisionEntity(0, 0, Sheet("s", "tex/white", 0, 1));
                other = new CollisionEntity(0, 0, Sheet("s", "tex/white", 0, 1));
                clear = new CollisionEntity(0, 0, Sheet("c", "tex/clear", 0, 1));
            });
            var box = new CollisionEntity(0, 0, new Rectangle(0, 0, 4, 4));
            Assert.Equal(8u, solid.Width);
            // A 4x4 box at (6, 6) overlaps the solid mask's pixels 6 to 7, while at (8, 0) it
            // begins just past the mask's 8-pixel width.
            Assert.True(box.collideWith(solid, 6, 6));
            Assert.False(box.collideWith(solid, 8, 0));
            // At (7, 7) the two white masks share a single corner pixel, which is enough to
            // collide.
            Assert.True(other.collideWith(solid, 7, 7));
            // A fully transparent mask never collides, even when it lies right on top of the other
            // mask.
            Assert.False(other.collideWith(clear, 0, 0));
            Assert.False(box.collideWith(clear, 2, 2));
        }

        [Fact]
        public void RotatedBoxCollidesAlongItsRotatedShape()
        {
            // The expectations fit a 100x10 bar turned onto the 45-degree diagonal: (40, 42) lies
            // beside it, while (52, 12) lies well off it.
            var bar = new Entity(0, 0, new RotatableBox(100, 10, 0, 0, MathHelper.PiOver4));
            var dot = new Entity(0, 0, new Hitbox(4, 4));
            Assert.True(dot.collideWith(bar, 40, 42));
            Assert.False(dot.collideWith(bar, 52, 12));
            var cross = new Entity(0, 0, new RotatableBox(100, 10, 0, 0, -MathHelper.PiOver4));
            // A bar turned the other way crosses the first one when placed at (0, 70), but at
            // (200, 70) it is clear of it.
            Assert.True(cross.collideWith(bar, 0, 70));
            Assert.False(cross.collideWith(bar, 200, 70));
            // A 10x10 box with offset (50, 0) is hit by the 4x4 dot at (52, 2), so the offset
            // moves the box's shape away from its entity.
            var shifted = new Entity(0, 0, new RotatableBox(10, 10, 50, 0));
            Assert.True(dot.collideWith(shifted, 52, 2));
            var square = new Entity(0, 0, new RotatableBox(10, 10));
            Assert.True(square.collideWith(shifted, 55, 5));
            // The square placed at (5, 5) spans x 5 to 14, far from the shifted box at x 50 to 59,
            // while at (55, 5) it overlaps it.
            Assert.False(square.collideWith(shifted, 5, 5));
        }

        [Fact]
        public void TextureHitTestReadsAlphaAtPointsRectsAndTextures()
        {
            GameHost.Start();
            var at = new Vector2(100, 50);
            var hits = GameHost.Get(() =>
            {
                var half = new Texture2D(GameHost.Game.GraphicsDevice, 8, 8);
                var c = new Color[64];
                // Columns 0 to 3 of each row are white and columns 4 to 7 are transparent.
                for (int i = 0; i < 64; i++) c[i] = i % 8 < 4 ? Color.White : Color.Transparent;
                half.SetData(c);
                var full = new Texture2D(GameHost.Game.GraphicsDevice, 4, 4);
                full.SetData(Enumerable.Repeat(Color.White, 16).ToArray());
                // Relative to (100, 50): point (103, 57) lands on column 3, which is white, and
                // (104, 50) on column 4, which is clear; the rect starting at x 103 takes in
                // column 3 and the one at 104 does not; the full 4x4 at x 101 overlaps columns 1
                // to 3, and at x 104 it overlaps only clear columns.
                return new[] {
                    TextureHitTest.hitTest(half, at, 1, new Vector2(103, 57)), TextureHitTest.hitTest(half, at, 1, new Vector2(104, 50)),
                    TextureHitTest.hitTest(half, at, 1, new Rectangle(103, 0, 10, 60)), TextureHitTest.hitTest(half, at, 1, new Rectangle(104, 0, 10, 60)),
                    TextureHitTest.hitTest(half, at, 1, full, new Vector2(101, 55), 1), TextureHitTest.hitTest(half, at, 1, full, new Vector2(104, 55), 1) };
            });
            Assert.Equal(new[] { true, false, true, false, true, false }, hits);
        }

        [Fact]
        public void RenderTargetFillColoursEveryPixel()
        {
            GameHost.Start();
            var px = new Color[16];
            GameHost.Do(() =>
            {
                using (var rt = new RenderTarget2D(GameHost.Game.GraphicsDevice, 4, 4))
                {
                    // A using variable is read-only and can't be passed by ref, so a local copy is
                    // passed; the readback from rt expects the fill to land in that same target.
                    var target = rt;
                    Utils.RenderTargerFill(ref target, Color.Red);
                    rt.GetData(px);
                }
            });
            Assert.All(px, c => Assert.Equal(Color.Red, c));
        }

        class Label : TextButton
        {
            public Label() : base("Go", "font/Menu_24pt", 0, 0) { }
            /// <summary>
            /// Exposes the colour of the inherited label so state changes can be checked as
            /// colours.
            /// </summary>
            public Color Shown => _label.Color;
        }

        [Fact]
        public void UiElementsFollowFocusAndInput()
        {
            GameHost.ToMainMenu();
            var input = new PlayerInput();
            // In SPECIFIED mode the group reads the PlayerInput given here, so the test drives it
            // by setting keys directly.
            var group = new FocusGroup(2) { CurrentControlMode = FocusGroup.ControlMode.SPECIFIED, SpecifiedController = input };
            Label button = null;
            Slider slider = null;
            var seen = new List<object>();
            GameHost.Do(() =>
            {
                button = new Label();
                slider = new Slider(0, 0) { SpritesheetPath = "ui/UI_PrimaryXML", percent = 0.5 };
                group.AddElementToIndex(button, 0);
                group.AddElementToIndex(slider, 1);
                group.CurrentFocus = button;
                button.update();
                seen.Add(button.currentState); seen.Add(button.Shown);
                group.CurrentFocus = slider;
                // With Right held, one slider update moves percent from 64/128 to 66/128, a step
                // of 2/128.
                input.Right.check = true;
                slider.update();
                // Once focus moves to the slider, the button is expected to go back to UP and
                // white.
                button.update();
                seen.Add(button.currentState); seen.Add(button.Shown);
                button.Enabled = false;
                button.update();
                seen.Add(button.currentState); seen.Add(button.Shown);
            });
            Assert.Equal(new object[] { Button.ButtonState.SELECTED, Color.Aqua, Button.ButtonState.UP, Color.White, Button.ButtonState.DISABLED, Color.Gray }, seen);
            Assert.Equal(66 / 128.0, slider.percent, 5);

            // A two-dimensional group; the button sits at column 0, row 1.
            var sparse = new FocusGroup(2, 2) { CurrentControlMode = FocusGroup.ControlMode.SPECIFIED, SpecifiedController = input };
            button.Enabled = true;
            sparse.AddElementToIndex(button, 0, 1);
            sparse.CurrentFocus = button;
            Assert.True(button.Focus);
            // Setting focus to null is expected to clear the button's Focus flag.
            sparse.CurrentFocus = null;
            Assert.False(button.Focus);

            var box = new Checkbox(0, 0);
            Assert.Equal(Checkbox.ButtonState.Unchecked, box.currentState);
            box.currentState = Checkbox.ButtonState.Checked;
            Assert.Equal(Checkbox.ButtonState.Checked, box.currentState);
        }

        [Fact]
        public void BoxedTextDrawsEveryLineThatFitsItsBoxAtAnyHeight()
        {
            GameHost.Start();
            TextObject text = null;
            GameHost.Do(() => text = new TextObject("WW\nWW", "font/Menu_10pt", 0, 24) { TextboxWidth = 60 });
            // The box is only 4 pixels taller than one line, so the second line does not fully
            // fit.
            GameHost.Do(() => text.TextboxHeight = text.LineHeight + 4);
            var px = Drawn(text.Render);
            int below = 24 + text.LineHeight;
            Assert.Contains(px.Skip(24 * 64).Take(text.LineHeight * 64), c => c.A > 0);
            // Ink in the rows from 24 + LineHeight onward shows the second line is still drawn.
            Assert.Contains(px.Skip(below * 64), c => c.A > 0);
        }

        [Fact]
        public void LoaderLoadsAndListsContentOfTheManagerItIsGiven()
        {
            GameHost.Start();
            GameHost.Do(() => Loader.SetContent(GameHost.Game.Content));
            Assert.IsAssignableFrom<Texture2D>(GameHost.Get(() => Loader.load("tex/white")));
            // A missing asset is expected to come back as null rather than throw.
            Assert.Null(GameHost.Get(() => Loader.load("tex/none")));
            // Listing returns asset names relative to the content root and without extensions, as
            // "fx/lightCast_circle" shows.
            Assert.Contains("fx/lightCast_circle", Loader.GetContentDirFiles("fx"));
        }

        [Fact]
        public void ThreadManagerWaitsOnlyForTheThreadsMarkedForWaiting()
        {
            bool done = false;
            var gate = new ManualResetEvent(false);
            // Threads created with the default second argument are the ones waitForThreads is
            // expected to wait for.
            var waited = ThreadManager.newThread(() => { Thread.Sleep(100); done = true; });
            // The gate keeps this unmarked thread blocked until after the assertions, and
            // WaitOne's 5000 ms cap ends it anyway.
            var free = ThreadManager.newThread(() => gate.WaitOne(5000), false);
            waited.Start();
            free.Start();
            ThreadManager.waitForThreads();
            Assert.True(done);
            Assert.True(free.IsAlive);
            // Releasing the gate lets the free thread end instead of running out its 5-second
            // wait.
            gate.Set();
        }

        [Fact]
        public void UnitConverterMapsPixelsToTilesAndBack()
        {
            // With 100-pixel tiles, pixel -1 maps to tile -1, which is floor and not truncation
            // toward 0, and 250 maps to 2.
            Assert.Equal(new Point(-1, 2), UnitConverter.pixelToTilePoint(new Point(-1, 250)));
            Assert.Equal(new Point(300, 200), UnitConverter.tilePointToPixel(new Point(3, 2)));
        }

        [Fact]
        public void LoggerWritesNothingOnTheXboxPath()
        {
            GameHost.Start();
            Assert.True(GameData.XBOX);
            Logger.log("test");
            // On the XBOX path the log call is expected to create no log.html in the working
            // directory.
            Assert.False(File.Exists("log.html"));
        }
    }
}
