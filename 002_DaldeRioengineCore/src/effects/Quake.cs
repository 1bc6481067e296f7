/*
 * Screen shake. start sets a strength and a duration; each update, while time remains, moves
 * FP.screen to a random offset, and the screen is recentred when time runs out.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.core;

namespace DaldeRio.engineCore.effects
{
    public class Quake
    {
        protected const float intensityBloat = 0.02f;
        protected float intensity;
        protected float timer;

        public void start(float _intensity = 0.5f, float duration = 0.5f)
        {
            stop();
            intensity = _intensity * 0.05f + intensityBloat;
            timer = duration;
        }

        public void stop()
        {
            FP.screen.X = 0;
            FP.screen.Y = 0;
            intensity = 0f;
            timer = 0f;
        }

        public void update()
        {
            if (timer > 0)
            {
                timer -= Convert.ToSingle(GameData.elapsedTime);

                // Stop if the timer is up
                if (timer <= 0)
                {
                    stop();
                    return;
                }

                // Offsets fall within plus or minus half of intensity times 1280 (X) or 720 (Y).
                // For example, start(0.5) gives intensity 0.045, so X stays within about ±28.8 and
                // Y within ±16.2.
                FP.screen.X = (int)((FP.random.NextDouble() * (intensity * GameData.bufferWidth) * 2 - (intensity * GameData.bufferWidth)) / 2);
                FP.screen.Y = (int)((FP.random.NextDouble() * (intensity * GameData.bufferHeight) * 2 - (intensity * GameData.bufferHeight)) / 2);
                
            }
        }
    }
}
