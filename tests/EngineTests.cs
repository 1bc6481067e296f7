/*
 * Tests World bookkeeping, collision, keystrokes, tweens, alarms and clamping, using Probe to
 * count the callbacks a world makes on an entity. World.add and remove are deferred: the
 * assertions show nothing changes until preUpdate or updateLists commits them, so tests commit
 * before checking lists, counts or world links. Tweens attach to the current FP.world, which
 * World.update sets, and they advance by GameData.elapsedTime, so tests call update once before
 * creating a tween and then set elapsedTime explicitly. These classes also share the "Engine"
 * collection, because GameData, FP.world and FP.alarms are statics used by every test in it.
 */
using System.Collections.Generic;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils.tweens;
using Microsoft.Xna.Framework;
using Xunit;

namespace BrabeVik.Tests
{
    /// <summary>Counts what its world does to it.</summary>
    class Probe : Entity
    {
        /// <summary>
        /// Counters raised by the matching overrides below, read by the assertions.
        /// </summary>
        public int updates, renders, addedCalls, removedCalls, hitsX, hitsY;
        /// <summary>
        /// Returned from both moveCollide hooks; true stops the move at the contact, and false lets
        /// the mover pass while the hit is still counted.
        /// </summary>
        public bool solid = true;
        public Probe() : base(0, 0) { }
        /// <summary>
        /// Sets the type before the hitbox, so the world files the probe under that type when the
        /// add is committed.
        /// </summary>
        public Probe(float x, float y, string t, int w = 10, int h = 10) : base(x, y) { type = t; setHitbox(w, h); }
        public override void update() { updates++; }
        public override void render() { renders++; }
        public override void added() { addedCalls++; }
        public override void removed() { removedCalls++; }
        public override bool moveCollideX(Entity e) { hitsX++; return solid; }
        public override bool moveCollideY(Entity e) { hitsY++; return solid; }
    }

    [Collection("Engine")]
    public class WorldTests
    {
        [Fact]
        public void AddUpdateRenderRemove()
        {
            var w = new World();
            var a = new Probe(0, 0, "A");
            var b = new Probe(0, 0, "B") { Visible = false };
            w.add(a); w.add(b);
            // The add is only queued, so count is still 0 and the entity has no world yet.
            Assert.Equal(0u, w.count);
            Assert.Null(a.world);

            // preUpdate commits the queue, links the entity to w and calls added exactly once.
            w.preUpdate();
            Assert.Equal(2u, w.count);
            Assert.Same(w, a.world);
            Assert.Equal(1, a.addedCalls);
            Assert.Single(w.entities["A"]);

            w.update();
            Assert.Same(w, FP.world);
            w.render();
            Assert.Equal(1, a.updates);
            Assert.Equal(1, a.renders);
            // b is invisible, so rendering skips it while a is drawn.
            Assert.Equal(0, b.renders);

            w.remove(a);
            // The removal is queued, so a still receives this update and its count reaches 2.
            w.update();
            Assert.Equal(2, a.updates);
            w.updateLists();
            Assert.Null(a.world);
            Assert.Equal(1, a.removedCalls);
            // The type's list stays in the dictionary as an empty list after its only entity
            // leaves.
            Assert.Empty(w.entities["A"]);
            Assert.Equal(1u, w.count);
        }

        [Fact]
        public void InactiveAndNonWorldUpdateEntitiesAreSkipped()
        {
            var w = new World();
            var inactive = new Probe { active = false };
            // Entities flagged not to update in the world update are skipped, just as inactive
            // ones are.
            var deco = new Probe { updateInWorldUpdate = false };
            w.add(inactive); w.add(deco);
            w.updateLists();
            w.update();
            Assert.Equal(0, inactive.updates);
            Assert.Equal(0, deco.updates);
        }

        [Fact]
        public void AddThenRemoveBeforeUpdateListsLeavesNothing()
        {
            var w = new World();
            var a = new Probe();
            w.add(a);
            // A remove queued before the add is committed cancels it, so added is never called.
            w.remove(a);
            w.updateLists();
            Assert.Equal(0u, w.count);
            Assert.Equal(0, a.addedCalls);
        }

        [Fact]
        public void RemoveAllEmptiesTheWorld()
        {
            var w = new World();
            for (int i = 0; i < 3; i++) w.add(new Probe());
            w.updateLists();
            w.removeAll();
            w.updateLists();
            Assert.Equal(0u, w.count);
        }

        [Fact]
        public void RecycledEntitiesAreHandedOutAgain()
        {
            var w = new World();
            var first = w.create(typeof(Probe));
            w.updateLists();
            // Recycling removes the entity from the world and keeps it for reuse by create.
            w.recycle(first);
            w.updateLists();
            Assert.Null(first.world);
            // Passing false hands back the recycled instance without adding it, so its world stays
            // null.
            var again = w.create(typeof(Probe), false);
            Assert.Same(first, again);
            Assert.Null(again.world);
            // The pool is now empty, so the next create builds a new instance.
            Assert.NotSame(first, w.create(typeof(Probe)));
        }

        [Fact]
        public void TypeChangesMoveTheEntityBetweenLists()
        {
            var w = new World();
            var a = new Probe(0, 0, "A");
            w.add(a);
            w.updateLists();
            // Changing type moves the entity between lists at once, with no updateLists needed.
            a.type = "B";
            Assert.Empty(w.entities["A"]);
            Assert.Same(a, w.entities["B"][0]);
        }

        [Fact]
        public void NearestToPointFindsTheClosestOfAType()
        {
            var w = new World();
            var near = new Probe(10, 10, "E");
            w.add(new Probe(100, 100, "E")); w.add(near); w.add(new Probe(11, 11, "F"));
            w.updateLists();
            // The nearer "F" probe at (11, 11) is ignored because only type "E" is searched; an
            // unknown type gives null.
            Assert.Same(near, w.nearestToPoint("E", 0, 0));
            Assert.Null(w.nearestToPoint("none", 0, 0));
        }

        [Fact]
        public void ClearAllRemovesAtOnceAndDropsTweens()
        {
            var w = new World();
            w.add(new Probe());
            w.updateLists();
            int done = 0;
            // The tween attaches to FP.world, so w is made current before it is created.
            FP.world = w;
            var t = new NumTween(() => done++);
            t.tween(0, 1, 10);
            // CLEARALL empties the world immediately, with no updateLists needed, and also drops
            // w's tweens.
            w.CLEARALL();
            Assert.Equal(0u, w.count);
            GameData.elapsedTime = 20;
            // 20 units exceed the tween's 10-unit duration, so a surviving tween would have
            // completed and raised done.
            w.update();
            Assert.Equal(0, done);
        }
    }

    [Collection("Engine")]
    public class CollisionTests
    {
        static World WorldWith(params Entity[] es)
        {
            var w = new World();
            foreach (var e in es) w.add(e);
            w.updateLists();
            return w;
        }

        [Fact]
        public void HitboxesPointsAndRects()
        {
            var a = new Probe(10, 10, "A", 20, 10);
            // Offset 5 moves the box right: left = 10 + 5 = 15, centerX = 15 + 20 / 2 = 25, bottom
            // = 10 + 10 = 20.
            a.setHitbox(20, 10, 5, 0);
            Assert.Equal(15, a.left);
            Assert.Equal(25, a.centerX);
            Assert.Equal(20, a.bottom);
            Assert.True(a.collidePoint(a.X, a.Y, 34, 19));
            // The box covers x 15 up to but not including 35, so 34 is inside and 35 is outside;
            // the rect starting at 35 also misses.
            Assert.False(a.collidePoint(a.X, a.Y, 35, 19));
            Assert.True(a.collideRect(a.X, a.Y, new Rectangle(30, 15, 10, 10)));
            Assert.False(a.collideRect(a.X, a.Y, new Rectangle(35, 15, 10, 10)));
        }

        [Fact]
        public void MoveByStopsAtASolidAndCallsBack()
        {
            var mover = new Probe(0, 0, "P");
            var wall = new Probe(25, 0, "W");
            WorldWith(mover, wall);
            // The 10-wide mover stops at 15, flush with the wall at x 25, and the X hook reports
            // the contact.
            mover.moveBy(30, 0, new List<string> { "W" });
            Assert.Equal(15, mover.X);
            Assert.True(mover.hitsX > 0);

            // At x 15 the mover's right edge no longer reaches into the wall, so moving down is
            // free and the Y hook never fires.
            mover.moveBy(0, 5, new List<string> { "W" });
            Assert.Equal(5, mover.Y);
            Assert.Equal(0, mover.hitsY);
        }

        [Fact]
        public void MoveByPassesThroughWhatDoesNotStopIt()
        {
            var mover = new Probe(0, 0, "P") { solid = false };
            WorldWith(mover, new Probe(25, 0, "W"));
            mover.moveBy(30, 0, new List<string> { "W" });
            // The non-solid mover reports the hit but keeps going to the full 30.
            Assert.Equal(30, mover.X);
            Assert.True(mover.hitsX > 0);
        }

        [Fact]
        public void MoveByWithoutTypesIgnoresOthers()
        {
            var mover = new Probe(0, 0, "P");
            WorldWith(mover, new Probe(5, 0, "W"));
            // With no type list nothing is checked, so even the overlapping "W" probe at x 5 never
            // triggers a callback.
            mover.moveBy(30, 0);
            Assert.Equal(30, mover.X);
            Assert.Equal(0, mover.hitsX);
        }

        [Fact]
        public void CollideTypesIntoListsEveryOverlap()
        {
            var area = new Probe(0, 0, "AOE", 100, 100);
            var a = new Probe(10, 10, "R");
            var b = new Probe(50, 50, "G");
            var far = new Probe(500, 0, "R");
            var off = new Probe(20, 20, "R") { collidable = false };
            WorldWith(area, a, b, far, off);
            var hits = new List<Entity>();
            area.collideTypesInto(new List<string> { "R", "G" }, area.X, area.Y, hits);
            // Collected in the order of the type list: the far probe lies outside the 100x100
            // area, and the one marked not collidable is skipped though it overlaps.
            Assert.Equal(new Entity[] { a, b }, hits);
        }

        [Fact]
        public void GridMaskCollidesOnlyOnSolidTiles()
        {
            var layer = new Probe(0, 0, "LEVEL");
            // A 300x100 grid of 100x100 cells has three columns; only column 2, at x 200 to 299,
            // is made solid.
            var grid = new Grid(300, 100, 100, 100);
            grid.setTile(2, 0, true);
            grid.finalize();
            layer.mask = grid;
            Assert.Equal(300u, layer.Width);
            var mover = new Probe(0, 40, "P");
            WorldWith(layer, mover);
            mover.moveBy(150, 0, new List<string> { "LEVEL" });
            // At x 150 the mover covers x 150 to 159, which is in the empty middle cell, so it is
            // not stopped.
            Assert.Equal(150, mover.X);
            mover.moveBy(100, 0, new List<string> { "LEVEL" });
            // The next 100 would reach 250, but the mover stops at 190 with its right edge at the
            // solid cell's x 200.
            Assert.Equal(190, mover.X);
        }

        [Fact]
        public void HitboxMaskUsesItsOffset()
        {
            var box = new Probe(0, 0, "B");
            box.mask = new Hitbox(10, 10, 50, 0);
            var p = new Probe(0, 0, "P");
            WorldWith(box, p);
            Assert.False(p.collideWith(box, 0, 0));
            // p at x 45 covers 45 to 54 and overlaps the box's 50 to 59; at x 0 it ends at 9.
            Assert.True(p.collideWith(box, 45, 0));
        }
    }

    [Collection("Engine")]
    public class InputAndTweenTests
    {
        [Fact]
        public void KeystrokeIsPressedOnlyOnTheFrameItGoesDown()
        {
            var k = new Keystroke();
            k.check = true;
            // pressed is true only for the first check = true after the key was up.
            Assert.True(k.pressed);
            k.check = true;
            Assert.True(k.check);
            // Setting check to true again while already down clears pressed but keeps check.
            Assert.False(k.pressed);
            k.check = false;
            Assert.False(k.pressed);
            k.check = true;
            Assert.True(k.pressed);
        }

        [Fact]
        public void TweenReachesItsTargetThroughItsWorldAndCompletes()
        {
            var w = new World();
            // This update makes w the current FP.world, so the tween below attaches to it.
            w.update();
            int done = 0;
            var t = new NumTween(() => done++, Tween.ONESHOT);
            t.tween(10, 30, 100);
            GameData.elapsedTime = 50;
            w.update();
            // Halfway through, the linear value is 10 + (30 - 10) * 0.5 = 20, and the callback has
            // not run yet.
            Assert.Equal(20, t.value, 3);
            Assert.Equal(0, done);
            w.update();
            Assert.Equal(30, t.value, 3);
            Assert.Equal(1, done);
            // A finished ONESHOT tween does not call back again.
            w.update();
            Assert.Equal(1, done);
        }

        [Fact]
        public void ClampInRectHoldsAVectorWithinThePaddedRect()
        {
            var v = new Vector2(-5, 95);
            // With padding 10 the allowed range is 10 to 90 on both axes, so -5 rises to 10 and 95
            // falls to 90.
            FP.clampInRect(ref v, 0, 0, 100, 100, 10);
            Assert.Equal(new Vector2(10, 90), v);
        }

        [Fact]
        public void AlarmsFireWhenDueAndTheirCallbacksMayReArmOrClearThem()
        {
            // FP.alarms is static, so it is swapped for a fresh list and restored in finally.
            var alarms = FP.alarms;
            FP.alarms = new List<Alarm>();
            try
            {
                int ticks = 0, others = 0;
                Alarm.callbackDelegate other = () => others++;
                Alarm.callbackDelegate tick = null;
                // Each time tick fires it arms a new one-unit alarm, so it keeps repeating.
                tick = () => { ticks++; FP.alarm(1, tick); };
                GameData.totalTime = 0;
                FP.alarm(1, tick);
                // An alarm of 1 set at totalTime 0 is due at 1000, so 999 is still early.
                GameData.totalTime = 999;
                FP.update();
                Assert.Equal(0, ticks);
                GameData.totalTime = 1000;
                FP.update();
                GameData.totalTime = 2000;
                // Firing at 1000 re-arms tick for 2000, and it fires again there; the list then
                // holds only the newly armed alarm.
                FP.update();
                Assert.Equal(2, ticks);
                Assert.Single(FP.alarms);

                FP.alarm(0.5, other);
                // Both half-unit alarms are due at 2500 and tick is due at 3000; the expectations
                // show clearAlarms, run in the same update, cancels both other and tick.
                FP.alarm(0.5, FP.clearAlarms);
                GameData.totalTime = 3000;
                FP.update();
                Assert.Equal(2, ticks);
                Assert.Equal(0, others);
                Assert.Empty(FP.alarms);
            }
            finally { FP.alarms = alarms; }
        }

        [Fact]
        public void EasingShapesProgressAndFrameTweensCountFrames()
        {
            var w = new World();
            w.update();
            var t = new FrameTween();
            // Duration 4 counts world updates, not elapsed time, and eases with x * x.
            t.tween(0, 100, 4, x => x * x);
            w.update(); w.update();
            // After 2 of 4 frames the progress is 0.5, eased to 0.25, giving 25 of 100.
            Assert.Equal(25, t.value, 3);
            w.update(); w.update();
            Assert.Equal(100, t.value, 3);
        }

        [Fact]
        public void LoopingTweenStartsOver()
        {
            var w = new World();
            w.update();
            int done = 0;
            var t = new NumTween(() => done++, Tween.LOOPING);
            t.tween(0, 10, 10);
            GameData.elapsedTime = 10;
            // Each update adds the full 10-unit duration, so the looping tween completes on both
            // updates, counting 2 completions, and stays active.
            w.update(); w.update();
            Assert.Equal(2, done);
            Assert.True(t.active);
        }
    }
}
