/*
 * Unit tests for path following and hit areas, driving engine objects directly rather than through
 * pad input. PathTests builds node or line paths and steps them the way an AI does: Path.Update
 * first, then the entity's own update, while counting NodeComplete and PathComplete events. The
 * slave test alone needs the running game through GameHost.Start, because GameData colours exist
 * only after content loads. HitAreaTests puts an owner and its HitArea in a World and checks that
 * the area tracks its offset and is found by type.
 */
using System;
using System.Collections.Generic;
using BrabeVik.ai;
using BrabeVik.objects;
using BrabeVik.objects.bosses;
using BrabeVik.xml;
using DaldeRio.engineCore.core;
using dataClasses.levelStructure;
using Xunit;

namespace BrabeVik.Tests
{
    public class PathTests
    {
        /// <summary>
        /// Pairs the flat list into nodes: (100, 100, 300, 100) gives two nodes; an odd trailing
        /// value is dropped by the integer division.
        /// </summary>
        static PathData Nodes(bool cycle, params float[] xy)
        {
            var nodes = new NodeElement[xy.Length / 2];
            for (int i = 0; i < nodes.Length; i++) nodes[i] = new NodeElement { X = xy[2 * i], Y = xy[2 * i + 1] };
            return new PathData { Type = (int)pathData.type.positional, Cycle = cycle, Nodes = nodes };
        }

        /// <summary>Runs the path on a 10x10 entity as its AI does (Path.Update, then the entity moves).</summary>
        static (EntityBase e, int nodes, int completes) Run(Path path, float x, float y, int updates, double speed = 5)
        {
            // The corner is put 5 left of and 5 above (x, y), half the 10x10 hitbox, so the
            // entity's centre starts on the given point.
            var e = new EntityBase(x - 5, y - 5);
            e.setHitbox(10, 10);
            int nodes = 0, completes = 0;
            path.NodeComplete += (s, a) => nodes++;
            path.PathComplete += (s, a) => completes++;
            // The order matters: Update sets the motion for this step and e.update applies it, so
            // the handlers count events over every step.
            for (int i = 0; i < updates; i++) { path.Update(e, speed); e.update(); }
            return (e, nodes, completes);
        }

        [Fact]
        public void NodePathVisitsItsNodesAndCompletes()
        {
            // The first node is the start point, so the two NodeComplete events are for the
            // remaining nodes; 100 updates at 5 cover 500 units, more than the 400 of both legs.
            var path = new Path(100, 100, new Path.Data.NodeData(Nodes(false, 100, 100, 300, 100, 300, 300)));
            path.setAngleToNode(100, 100, 1);
            var r = Run(path, 100, 100, 100);
            Assert.Equal(2, r.nodes);
            Assert.Equal(1, r.completes);
            // The entity is expected near x 300 and past y 300, beyond the last node, once the
            // path has completed.
            Assert.InRange(r.e.centerX, 295, 305);
            Assert.True(r.e.centerY > 300);
        }

        [Fact]
        public void CyclingNodePathNeverCompletes()
        {
            // Two nodes 100 apart with Cycle set: 200 updates at 5 cover 1000 units, several laps,
            // so NodeComplete fires repeatedly and PathComplete never fires.
            var path = new Path(100, 100, new Path.Data.NodeData(Nodes(true, 100, 100, 200, 100)));
            var r = Run(path, 100, 100, 200);
            Assert.True(r.nodes > 2);
            Assert.Equal(0, r.completes);
        }

        [Fact]
        public void LinePathFliesDownToItsEnd()
        {
            // The line path runs down from y 0 to the EY property of 300; 70 updates at 5 give 350
            // units, enough to pass it.
            var data = new PathData { Type = (int)pathData.type.line, Dir = (int)pathData.dir.down, Properties = new[] { new Property { Name = "EY", Value = "300" } } };
            var path = new Path(640, 0, new Path.Data.PathData(data));
            var r = Run(path, 640, 0, 70);
            Assert.Equal(1, r.completes);
            Assert.InRange(r.e.centerX, 639, 641);
            Assert.True(r.e.centerY > 300);
        }

        [Fact]
        public void TurningIsLimitedByAngleThreshold()
        {
            // currentAngle is put back to 0 after aiming at the node straight below, so the single
            // Update must turn from 0; with angleThreshold 0.1 the angle is expected at exactly
            // 0.1 rather than the full turn.
            var path = new Path(0, 0, new Path.Data.NodeData(Nodes(false, 0, 0, 0, 500))) { angleThreshold = 0.1f };
            path.currentAngle = 0;
            path.setAngleToNode(0, 0, 1);
            path.currentAngle = 0;
            var e = new EntityBase(-5, -5);
            e.setHitbox(10, 10);
            path.Update(e, 5);
            Assert.Equal(0.1, path.currentAngle, 3);
        }

        [Fact]
        public void SlavedElementLeavesItsPathToTheMaster()
        {
            GameHost.Start(); // GameData (colours, loadouts) is first read once the game has loaded its content
            var master = new EnemyMasterAI(GameData.ColorRef[0], GameData.ColorRef, new EntityBase(300, 200));
            var e = new EntityBase(95, 95);
            e.setHitbox(10, 10);
            // While Slave is set, the element stays at (95, 95) for all ten updates even with a
            // path and velocity; once cleared, ten updates at velocity 5 carry it past x 120
            // toward the node at 300.
            var element = new EnemyElementAI(master, GameData.ColorRef[0], GameData.ColorRef, e) { Path = new Path(100, 100, new Path.Data.NodeData(Nodes(false, 100, 100, 300, 100))), Velocity = 5, Slave = true };
            for (int i = 0; i < 10; i++) { element.Update(); e.update(); }
            Assert.Equal((95f, 95f), (e.X, e.Y));
            element.Slave = false;
            for (int i = 0; i < 10; i++) { element.Update(); e.update(); }
            Assert.True(e.X > 120);
        }
    }

    public class HitAreaTests
    {
        [Fact]
        public void HitAreaFollowsItsOwnerAndNamesItAsTheTarget()
        {
            var w = new World();
            var boss = new Enemy(600, 100);
            // With the owner moved to (700, 150), the asserted X 510 and Y 170 are the offsets
            // -190 and 20, and bottom 275 is Y plus the 105 height.
            var spot = new HitArea(boss, 190, 105, -190, 20, true) { type = "ENEMY_RED" };
            w.add(boss); w.add(spot);
            w.updateLists();
            boss.X = 700; boss.Y = 150;
            spot.update();
            Assert.Equal(510, spot.X);
            Assert.Equal(170, spot.Y);
            Assert.Equal(275, spot.bottom);
            Assert.Same(boss, spot.EnemyReference);
            // The type string set on the spot is what the lookup by "ENEMY_RED" matches.
            Assert.Same(spot, w.nearestToPoint("ENEMY_RED", 0, 0));
        }
    }
}
