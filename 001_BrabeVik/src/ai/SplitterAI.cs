/*
 * Turns a splitter enemy into two new splitter enemies once its bottom edge reaches a set height,
 * then removes the original. The constructor prepares two spawn templates at the parent's level,
 * one with loadout 1 and one with loadout 2, each given a path by the editor's getPathFromData.
 * Update pins both templates to the parent's current position before generating the two enemies.
 */
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore;
using DaldeRio.engineCore.utils;
using BrabeVik.objects;
using System;
using Microsoft.Xna.Framework;

namespace BrabeVik.ai
{
    public class SplitterAI : EnemyAI
    {
        /// <summary>
        /// Screen Y that the enemy's bottom edge must reach before it splits.
        /// </summary>
        public int breakY;
        private bool dieNextUpdate;
        private Enemy.SpawnParameters LeftData;
        private Enemy.SpawnParameters RightData;

        /// <summary>
        /// Class that handles all of the thinking for a splitter. Splitter will shift down y axis and then split into two ships of its own level.
        /// </summary>
        /// <param name="colorState">Color: Current target color</param>
        /// <param name="colorRange">Color[]: Color Range to use</param>
        /// <param name="entity">Enemy: Enemy this AI will be associated with</param>
        public SplitterAI(Color colorState, Color[] colorRange, Enemy entity = null, Path path = null)
            : base(colorState, colorRange, entity, path)
        {
            // Every level gets a break height of 250, including unlisted levels, which reach the
            // default label shared with case 0.
            switch (entity.EnemyLevel)
            {
                default:
                case 0:
                    breakY = 250;
                    break;

                case 1:
                    breakY = 250;
                    break;

                case 2:
                    breakY = 250;
                    break;
            }

            dataClasses.levelStructure.SpawnData LeftCreateData = new dataClasses.levelStructure.SpawnData()
            {
                TypePool = new int[] { (int)Enemy.EnemyType.Splitter },
                LevelPool = new uint[] { entity.EnemyLevel },
                LoadoutPool = new int[] { 1 },
                ColorPool = new int[] { 0, 1, 2, 3 }
            };
            // Collapsing each range to one value fixes the spawn point; Update overwrites these on
            // the built parameters with the parent's position.
            LeftCreateData.MinY = LeftCreateData.MaxY = LeftCreateData.MinX = LeftCreateData.MaxX = 0;
            LeftCreateData.PathPool = BrabeVik.editor.Game3Editor.getPathFromData(LeftCreateData);
            LeftData = new Enemy.SpawnParameters(LeftCreateData);

            dataClasses.levelStructure.SpawnData RightCreateData = new dataClasses.levelStructure.SpawnData()
            {
                TypePool = new int[] { (int)Enemy.EnemyType.Splitter },
                LevelPool = new uint[] { entity.EnemyLevel },
                LoadoutPool = new int[] { 2 },
                ColorPool = new int[] { 0, 1, 2, 3 }
            };
            RightCreateData.MinY = RightCreateData.MaxY = RightCreateData.MinX = RightCreateData.MaxX = 0;
            RightCreateData.PathPool = BrabeVik.editor.Game3Editor.getPathFromData(RightCreateData);
            RightData = new Enemy.SpawnParameters(RightCreateData);
        }

        /// <summary>
        /// Update splitter behaviors
        /// </summary>
        public override void Update()
        {
            if (_entity.bottom >= breakY)
            {
                LeftData.MinX = LeftData.MaxX = (int)_entity.X;
                LeftData.MinY = LeftData.MaxY = (int)_entity.Y;
                _entity.world.add(Enemy.GenerateEnemy(LeftData));

                // Right-aligns the right half: parent X plus parent width minus the width of the
                // loadout-2 graphic. Example: X 100, width 80 and graphic width 40 give 140, so
                // the new ship's right edge lands at 180, the same as the parent's.
                RightData.MinX = RightData.MaxX = (int)_entity.X + (int)((_entity as Enemy).Width) - GameData.GetGraphicData(GameData.GetLoadoutInfo(Enemy.EnemyType.Splitter, (_entity as Enemy).EnemyLevel, 2u).GraphicConfiguration).Width;
                RightData.MinY = RightData.MaxY = (int)_entity.Y;
                _entity.world.add(Enemy.GenerateEnemy(RightData));

                SoundManager.playSound("FX_inGame_shipSplitter");
                dieNextUpdate = true;
            }

            // The flag is tested right after it may be set, so removal is requested in the same
            // Update that spawns the halves, and base.Update still runs afterwards.
            if (dieNextUpdate)
            {
                _entity.world.remove(_entity);
            }

            base.Update();
        }
    }
}
