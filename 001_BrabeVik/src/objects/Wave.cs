/*
 * Releases enemies into a Level in timed batches. Each SubWave pairs a time with an array of spawn
 * parameters. update() adds elapsed time to a clock. If useTime is set, the wave starts itself
 * once the clock reaches waveOnTime; otherwise initializeWave() must be called from outside.
 * Starting sorts the subwaves by time and resets the clock to zero. After that, each update spawns
 * the earliest due subwave and drops it from the list. Once the list is empty, Complete()
 * deactivates the wave and sets waveComplete.
 */
using System;
using System.Collections.Generic;
 
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;

using Microsoft.Xna.Framework;

namespace BrabeVik.objects
{
    class Wave
    {
        Level _level;
        private List<SubWave> subWaves = new List<SubWave>();
        protected bool useTime;
        private double _waveOnTime;
        public double waveOnTime {get {return _waveOnTime;} }
        private bool active;
        private bool _initialized;
        public bool initialized {get { return _initialized; } }
 
        private bool _waveComplete;
        public bool waveComplete { get { return _waveComplete; } }
 
        private double waveTime;
 
        // default constructor
        public Wave(Level level, double waveOnTime, List<SubWave> Waves = null)
        {
            _level = level;
            _waveOnTime = waveOnTime;
 
            if (Waves != null)
            {
                // The caller's list is stored by reference, so sorting and RemoveAt here also
                // change that list.
                subWaves = Waves;
            }
        }
 
        // add a subwave to this wave
        public void addSubWave(SubWave wave)
        {
            subWaves.Add(wave);
        }
 
        // update this wave
        public virtual void update()
        {
            // Before initialization this clock measures against waveOnTime. initializeWave() then
            // resets it, so subwave times count from the start of the wave.
            waveTime += GameData.elapsedTime;
 
            if (!_initialized && useTime && waveTime >= waveOnTime)
            {
                initializeWave();
            }
 
            if (active == false)
                return;
 
            if (subWaves.Count > 0)
            {
                // At most one subwave spawns per update. Two subwaves with the same time spawn on
                // consecutive updates.
                if (waveTime >= subWaves[0].time)
                {
                    createWave(subWaves[0]);
                    subWaves.RemoveAt(0);
                }
 
            }
            else
            {
                Complete();
            }
        }
 
        protected virtual void Complete()
        {
            //if there are no subwaves this will fire.  not a problem since we are deactivated.
            active = false;
            _waveComplete = true;
        }
 
 
 
        // creates the given subwave
        protected virtual void createWave(SubWave subWave)
        {
            // Every SpawnParameters entry becomes its own enemy, added straight to the level.
            foreach (Enemy.SpawnParameters parameters in subWave.spawns)
            {
                _level.add(Enemy.GenerateEnemy(parameters));
            }
        }
        
 
        // the main things to do when the wave is created
        public virtual void initializeWave()
        {
            orderWaves();
            // An empty wave completes at once and tells the level through EnemyRemoved, so the
            // level is still told the wave has finished.
            if (subWaves.Count == 0)
            {
                Complete();
                _level.EnemyRemoved();
            }
            active = true;
            _initialized = true;
            // Subwave times are measured from this reset.
            waveTime = 0;
            
        }
 
        // order the subwaves in chronological order
        protected virtual void orderWaves()
        {
            // List.Sort is not stable, so subwaves with equal times may spawn in any order
            // relative to each other.
            subWaves.Sort(delegate(SubWave x, SubWave y)
            {
                return x.time.CompareTo(y.time);
            });
        }
    }
 
    // a subwave is a wave to add enemys to the wave
    class SubWave
    {
        /// <summary>
        /// This is an offset in GameData.elapsedTime units, counted from initializeWave().
        /// </summary>
        public double time;
        public Enemy.SpawnParameters[] spawns;

        public SubWave(double Time, Enemy.SpawnParameters[] Spawns)
        {
            time = Time;
            spawns = Spawns;
        }
    }
}
