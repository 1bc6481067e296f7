/*
 * Keeps a screen-sized, invisible entity in step with the shared FP.camera position, by jumping it
 * to a point, snapping it to a target or easing it toward centering that target. Each update moves
 * the camera, runs the global flash and quake effects, then rounds the camera to whole pixels and
 * copies it onto the entity's X and Y. moveCamera clamps the camera so the 1280 by 720 view stays
 * inside GameData.worldWidth and worldHeight.
 */
using System;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;

namespace DaldeRio.engineCore.utils
{
    public class VCam : Entity
    {
        public const string TYPE = "VIRTUALCAM";

        Vector2 distance = new Vector2();
        Entity camTarget;

        bool easeTo = false;

        public VCam(float xVal = 0,float yVal = 0)
            : base(xVal, yVal)
        {
            setHitbox(GameData.bufferWidth, GameData.bufferHeight);
            Visible = false;
            FP.setCamera(xVal, yVal);
        }

        public void jumpTo(float xVal,float yVal)
        {
            FP.setCamera(xVal,yVal);
            X = FP.camera.X;
            Y = FP.camera.Y;
        }
        public void jumpCenterTo(float xVal, float yVal)
        {
            // Offsets by half of the 1280 by 720 view so the point lands at screen center:
            // 1000,500 puts the camera at 360,140.
            FP.setCamera(xVal - GameData.halfBufferWidth, yVal - GameData.halfBufferHeight);
            X = FP.camera.X;
            Y = FP.camera.Y;
        }
        public void setTarget(Entity target, bool easeVal = true)
        {
            camTarget = target;
            easeTo = easeVal;
            // Without easing, the camera snaps at once to the target's X and Y, floored to whole
            // pixels, and moveCamera does the same on each update.
            if (!easeVal && target != null)
            {
                FP.camera.X = (int)Math.Floor(camTarget.X);
                FP.camera.Y = (int)Math.Floor(camTarget.Y);
                X = FP.camera.X;
                Y = FP.camera.Y;
            }
        }

        public override void update()
        {
            moveCamera();
            Utils.flash.update();
            Utils.quake.update();
            base.update();

            // Rounding comes after the effect updates, so the final camera and entity positions
            // are whole pixels.
            X = FP.camera.X = (float)Math.Round(FP.camera.X);
            Y = FP.camera.Y = (float)Math.Round(FP.camera.Y);
        }

        protected void moveCamera()
        {
            if (camTarget == null)
            {
                return;
            }

            if (easeTo)
            {
                // Each update closes a quarter of the gap to the centered position: with the
                // camera at 0 and target centerX 1640, the camera goes to 250, then 437.5.
                FP.camera.X += ((camTarget.centerX - GameData.halfBufferWidth) - FP.camera.X) * .25f;
                FP.camera.Y += ((camTarget.centerY - GameData.halfBufferHeight) - FP.camera.Y) * .25f;
            }
            else
            {
                FP.camera.X = (int)Math.Floor(camTarget.X);
                FP.camera.Y = (int)Math.Floor(camTarget.Y);
            }

            if (FP.camera.X < 0)
            {
                FP.camera.X = 0;
            }
            if (FP.camera.Y < 0)
            {
                FP.camera.Y = 0;
            }
            if (FP.camera.Y > (float)(GameData.worldHeight - GameData.bufferHeight))
            {
                FP.camera.Y = (float)(GameData.worldHeight - GameData.bufferHeight);
            }
            if (FP.camera.X > (float)(GameData.worldWidth - GameData.bufferWidth))
            {
                FP.camera.X = (float)(GameData.worldWidth - GameData.bufferWidth);
            }
            X = FP.camera.X;
            Y = FP.camera.Y;
        }

        public override void added()
        {
            moveCamera();
        }

        public Vector2 distanceFromTarget()
        {
            if (camTarget == null)
            {
                return Vector2.Zero;
            }
            // Gives how far the camera is from centering the target, positive when the target lies
            // right of or below center.
            distance.X = (float)Math.Floor(camTarget.centerX) - GameData.halfBufferWidth - FP.camera.X;
            distance.Y = (float)Math.Floor(camTarget.centerY) - GameData.halfBufferHeight - FP.camera.Y;
            return distance;
        }
        public static Rectangle getCameraBuffer()
        {
            return new Rectangle((int)FP.camera.X, (int)FP.camera.Y, GameData.bufferWidth, GameData.bufferHeight);
        }
    }
}
