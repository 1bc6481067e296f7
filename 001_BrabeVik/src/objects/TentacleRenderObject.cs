/*
 * Draws a tentacle at its offset from the parent, shifted by the virtual camera when relative. It
 * always draws at unit scale and uses scale.X only as a horizontal-flip signal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using BrabeVik;
using System;

namespace BrabeVik.objects
{
    public class TentacleRenderObject : RenderObject
    {
        public TentacleRenderObject(Entity parent)
            : base(parent) { }

        public override void render(SpriteBatch SB = null)
        {
            if (texture == null)
                return;

            if (relative)
            {
                // Floor differs from the plain casts in the else branch for negative values: -2.5
                // floors to -3, but a cast gives -2.
                point.X = (int)Math.Floor(X + _parent.X - ((Entity)GameData.virtualCam).X); // take the whole part, no decimals
                point.Y = (int)Math.Floor(Y + _parent.Y - ((Entity)GameData.virtualCam).Y); // take the whole part, no decimals
            }
            else
            {
                point.X = (int)(X + _parent.X);
                point.Y = (int)(Y + _parent.Y);
            }

            // A locked object skips setupRender and adds its stored offsets instead.
            if (!locked)
                setupRender();
            else
            {
                point.X += xOffset;
                point.Y += yOffset;
            }

            vector.X = point.X;
            vector.Y = point.Y;

            var modifier = -15.0f;


            // A scale.X of exactly -1 flips the sprite and moves origin.X by -15 for this draw
            // only. The matching subtraction after Draw restores it, so the origin does not drift
            // frame by frame.
            if (scale.X == -1)
            {
                sE = SpriteEffects.FlipHorizontally;
                origin.X += modifier;
            }

            // Draws into the batch passed in, or else into GameData.SPRITEBATCH; depth is the
            // parent's layer plus layerOffset.
            if (SB != null)
                SB.Draw(texture, vector, (Rectangle?)rect, color, rotation, origin, new Vector2(1), sE, _parent.layer + layerOffset);
            else
                GameData.SPRITEBATCH.Draw(texture, vector, (Rectangle?)rect, color, rotation, origin, new Vector2(1), sE, _parent.layer + layerOffset);

            if (scale.X == -1)
                origin.X -= modifier;
        }
    }
}
