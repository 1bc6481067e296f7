/*
 * A pixel mask cut from the first frame of a sprite sheet: every pixel whose alpha is at least
 * threshold is solid. It collides with hitboxes, other masks' bounds and other pixel masks pixel
 * by pixel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;

namespace DaldeRio.engineCore.mask
{
    /// <summary>
    /// Turns the first animation frame of a sprite sheet into a table of solid and empty pixels,
    /// then answers collisions pixel by pixel. The constructor registers handlers for Hitbox and
    /// Pixelmask. Any other mask type falls back to collideMask, which tests the other parent's
    /// bounds through collideArea. Both collideArea and collidePixelmask clip to the overlapping
    /// box and then ask solidAt for each pixel. threshold is only read while the table is built, so
    /// changing it later has no effect.
    /// </summary>
    public class Pixelmask : Mask
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public byte threshold = 1;

        protected bool[] _data;

        public Pixelmask(SpriteSheet spriteSheet, int x = 0, int y = 0)
        {
            this.x = x;
            this.y = y;
            // With no sheet, data or texture the table stays empty and width and height stay 0, so
            // solidAt is false everywhere.
            _data = new bool[0];

            if (spriteSheet != null && spriteSheet.data != null)
            {
                dataClasses.spriteSheetData.SpriteSheetAnimationData frame = spriteSheet.data.animation[0];
                Texture2D texture = AssetLoader.Load<Texture2D>(spriteSheet.data.graphicPath);
                if (texture != null)
                {
                    width = frame.width;
                    height = frame.height;
                    Color[] colors = new Color[width * height];
                    texture.GetData(0, new Rectangle(frame.x, frame.y, width, height), colors, 0, colors.Length);
                    _data = new bool[colors.Length];
                    // Pixels are stored row by row, so pixel (ix, iy) is at index ix + iy * width.
                    for (int i = 0; i < colors.Length; i++) _data[i] = colors[i].A >= threshold;
                }
            }

            collideDelegate<Hitbox> d1 = collideHitboxArea;
            collideDelegate<Pixelmask> d2 = collidePixelmask;
            _check.Add(typeof(Hitbox), d1);
            _check.Add(typeof(Pixelmask), d2);
        }

        /// <summary>
        /// Whether the world point (px, py) is on a solid pixel.
        /// </summary>
        public bool solidAt(float px, float py)
        {
            // The cast truncates toward zero. With parent.X 10 and x 2, px 15.7 gives column 3,
            // and px 11.5 (−0.5) still gives column 0.
            int ix = (int)(px - parent.X - x), iy = (int)(py - parent.Y - y);
            if (ix < 0 || iy < 0 || ix >= width || iy >= height) return false;
            return _data[ix + iy * width];
        }

        protected override bool collideArea(float left, float top, float right, float bottom)
        {
            // The area is clipped to the mask's box. For an area from 0 to 100 and a mask at 20
            // that is 8 wide, only columns 20 to 27 are scanned.
            int l = (int)System.Math.Max(left, parent.X + x), t = (int)System.Math.Max(top, parent.Y + y);
            int r = (int)System.Math.Min(right, parent.X + x + width), b = (int)System.Math.Min(bottom, parent.Y + y + height);
            for (int py = t; py < b; py++)
                for (int px = l; px < r; px++)
                    if (solidAt(px, py)) return true;
            return false;
        }

        protected virtual bool collidePixelmask(Pixelmask other)
        {
            // This is the intersection of both boxes; if they do not overlap, r ≤ l or b ≤ t and
            // the loops do not run.
            int l = (int)System.Math.Max(parent.X + x, other.parent.X + other.x), t = (int)System.Math.Max(parent.Y + y, other.parent.Y + other.y);
            int r = (int)System.Math.Min(parent.X + x + width, other.parent.X + other.x + other.width);
            int b = (int)System.Math.Min(parent.Y + y + height, other.parent.Y + other.y + other.height);
            for (int py = t; py < b; py++)
                for (int px = l; px < r; px++)
                    if (solidAt(px, py) && other.solidAt(px, py)) return true;
            return false;
        }

        /// <summary>
        /// Copies the mask's size and offset into the parent, so the parent's left, top, right and
        /// bottom match the mask.
        /// </summary>
        protected override void update()
        {
            parent.Width = (uint)width;
            parent.Height = (uint)height;
            parent.hitboxX = x;
            parent.hitboxY = y;
        }
    }
}
