using System;
using BrabeVik.objects;
using BrabeVik.objects.bosses;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;

namespace BrabeVik.ai
{
    /// <summary>
    /// Spawns copies of spawnData at the parent entity's position plus rotating offsets, at a fixed
    /// interval, until MaxSpawns reaches zero.
    /// </summary>
    public class Spawner
    {
        /// <summary>
        /// The AI which this Spawner is attached
        /// </summary>
        public EnemyAI AI;
        /// <summary>
        /// A list of points where the spawner can spawn.
        /// </summary>
        public Point[] SpawnPoints;
        /// <summary>
        /// A count for the next available spawn point before resetting to 0
        /// </summary>
        private int currentPoint = 0;
        /// <summary>
        /// The amount of time (milliseconds) before another spawn can occur
        /// </summary>
        public double SpawnCooldown
        {
            get { return spawnCooldown; }
            set
            {
                // Kept at 1 ms or more, because the while loop below would never end with a
                // cooldown of zero or less.
                spawnCooldown =  value < 1 ? 1 : value;
            }
        }
        private double spawnCooldown = 100;
        /// <summary>
        ///  A counter for the current amount of time that has passed 
        /// </summary>
        private double currentCooldown = 0;
        /// <summary>
        /// The amount of spawns the controller should execute before ending. Ignored if set to -1.
        /// </summary>
        public int MaxSpawns = -1;
        /// <summary>
        /// The data to use to create the enemy.
        /// </summary>
        public dataClasses.levelStructure.SpawnData spawnData;
        
        public Spawner(EnemyAI parentAI, dataClasses.levelStructure.SpawnData data)
        {
            AI = parentAI;
            spawnData = data;
            spawnParameters = new Enemy.SpawnParameters(data);
        }

        private Enemy.SpawnParameters spawnParameters;
        /// <summary>
        /// Update Call
        /// </summary>
        public void Update()
        {
            // Quit update if the spawner has reached it's quota or the Fight has ended.
            if (MaxSpawns == 0 || AI.Entity.world == null)
                return;

            // Collect cooldown information.
            currentCooldown += GameData.elapsedTime;

            // if cooldown has cleared by useable spawn time
            while (currentCooldown >= spawnCooldown)
            {
                // Reset cooldown.
                currentCooldown -= spawnCooldown;

                // A zero-width range pins each spawn exactly to its point; SpawnPoints needs at
                // least one entry.
                spawnParameters.MinX = spawnParameters.MaxX = (int)AI.Entity.X + SpawnPoints[currentPoint].X;
                spawnParameters.MinY = spawnParameters.MaxY = (int)AI.Entity.Y + SpawnPoints[currentPoint].Y;
                
                // If spawning outside the given area, quit update.
                if (spawnParameters.MinX < 100 || spawnParameters.MinX > 1180 || spawnParameters.MinY < 0 || spawnParameters.MinY > GameData.bufferHeight)
                    return;

                // count down amount of spawns.
                MaxSpawns--;

                // Create an enemy to spawn.
                Enemy spawnEnemy = Enemy.GenerateEnemy(spawnParameters);
                // Only the first entry of TypePool decides whether the bomb sound plays.
                if (spawnParameters.TypePool[0] == (int)Enemy.EnemyType.Bomb)
                {
                    DaldeRio.engineCore.sound.SoundManager.playSound("FX_inGame_bombs");
                }


                // Because the bomber enemy passes from one side of the screen to the other, the direction it travels depends on which intersection it spawns.
                if ((AI.Entity as Enemy).enemyType.Equals(Enemy.EnemyType.Bomber))
                    spawnEnemy.AI.Path.currentAngle = currentPoint == 1 ? Math.PI * 0.25 : Math.PI * 0.75; // Calculate Angle Only.

                // Set the Hit Value to 0 meaning no score from hitting the enemy.
                spawnEnemy.AI.HitValue = 0;

                // Add the enemy to the world.
                AI.Entity.world.add(spawnEnemy);

                // Proceed to the next point or loop around.
                currentPoint = (currentPoint + 1) % SpawnPoints.Length;
            }
        }
    }
}
