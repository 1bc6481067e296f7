/*
 * A tile grid mask: a width by height area cut into tiles, each solid or empty. setTile marks
 * tiles; finalize gathers the solid tiles into rectangles (runs of solid tiles in a row), which
 * the collision tests then use.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DaldeRio.engineCore.mask
{
    public class Grid : Mask
    {
        public uint width;
        public uint height;
        public uint tileWidth;
        public uint tileHeight;
        public int x;
        public int y;

        protected bool[,] _tiles;
        protected List<Rectangle> _solid = new List<Rectangle>();

        public Grid(uint width, uint height, uint tileWidth, uint tileHeight, int x = 0, int y = 0)
        {
            this.width = width;
            this.height = height;
            this.tileWidth = tileWidth;
            this.tileHeight = tileHeight;
            this.x = x;
            this.y = y;
            _tiles = new bool[width / tileWidth, height / tileHeight];

            collideDelegate<Hitbox> d = collideHitboxArea;
            _check.Add(typeof(Hitbox), d);
        }

        public void setTile(int column, int row, bool solid = true)
        {
            _tiles[column, row] = solid;
        }

        public bool getTile(int column, int row)
        {
            return _tiles[column, row];
        }

        /// <summary>
        /// Gathers the solid tiles into rectangles; call it after the last setTile.
        /// </summary>
        public void finalize()
        {
            _solid.Clear();
            int columns = _tiles.GetLength(0), rows = _tiles.GetLength(1);
            for (int r = 0; r < rows; r++)
            {
                int c = 0;
                while (c < columns)
                {
                    if (!_tiles[c, r]) { c++; continue; }
                    int start = c;
                    while (c < columns && _tiles[c, r]) c++;
                    _solid.Add(new Rectangle(x + start * (int)tileWidth, y + r * (int)tileHeight, (c - start) * (int)tileWidth, (int)tileHeight));
                }
            }
        }

        protected override bool collideArea(float left, float top, float right, float bottom)
        {
            foreach (Rectangle s in _solid)
            {
                if (parent.X + s.Right > left && parent.Y + s.Bottom > top && parent.X + s.Left < right && parent.Y + s.Top < bottom)
                    return true;
            }
            return false;
        }

        protected override void update()
        {
            parent.Width = width;
            parent.Height = height;
            parent.hitboxX = x;
            parent.hitboxY = y;
        }
    }
}
