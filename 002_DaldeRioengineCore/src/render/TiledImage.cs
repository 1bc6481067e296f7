using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;
using Microsoft.Xna.Framework.Content;
using DaldeRio.engineCore.render;


namespace DaldeRio.engineCore.render
{
    /// <summary>
    /// Handles rendering repeated tiles on the screen - extremely useful for backgrounds
    /// </summary>
    public class TiledImage
    {
        /// <summary>
        /// A value of -1 means the size was never set, while the constructors always store the size
        /// they are given, so 0 (their default) can remain and then render draws no tiles.
        /// </summary>
        private int _width = -1;
        private int _height = -1;

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }

        }

        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }

        }

		/// <summary>
		/// These offsets are added to the parent's position in render, so they shift where the tile
		/// grid starts.
		/// </summary>
		public float X, Y;

		private Texture2D _texture;
        /// <summary>
        /// render never reads this grid and draws each tile directly through the shared sprite
        /// batch.
        /// </summary>
        private DaldeRio.engineCore.objects.RenderObject[,] renders;
        /// <summary>
        /// When false, tiling starts at the bottom edge and runs upward, so the partial tile falls
        /// at the top.
        /// </summary>
        public bool topConstant;
        /// <summary>
        /// When false, tiling starts at the right edge and runs left, so the partial tile falls at
        /// the left.
        /// </summary>
        public bool leftConstant;

		private Entity _parent;
		/// <summary>
		/// render clips against its own bounds, built from the position and size, and never reads
		/// this rectangle.
		/// </summary>
		private Rectangle _clipRect;


		// Initializes a new instance of the TiledImage class
		public TiledImage(Entity parent, Texture2D texture, uint Width = 0, uint Height = 0)
		{
            _parent = parent;            
            _texture = texture;
            _width = (int)Width;
            _height = (int)Height;
		}

        public TiledImage(Entity parent, Texture2D texture, uint Width, uint Height, Rectangle clipRect)
        {
            _parent = parent;
            _texture = texture;
            _width = (int)Width; _height = (int)Height;
            _clipRect = clipRect;
        }

        protected void createBuffer()
        {
           
        }

		public void updateBuffer(bool clearBefore = false)
		{			
		}

		public float offsetX
		{
			get
			{
				return X;
			}
			set
			{
				// An unchanged value returns early, so the buffer is not refreshed for no change.
				if (X == value)
					return;
				X = value;
				updateBuffer();
			}
		}

		public float offsetY
		{
			get
			{
				return Y;
			}
			set
			{
				if (Y == value)
					return;
				Y = value;
				updateBuffer();
			}
		}

		public void setOffset(float x, float y)
		{
            // Both values are set before a single refresh, so one call replaces two separate
            // refreshes.
            if (X == x && Y == y)
                return;
			X = x; Y = y;
			updateBuffer();
		}

        public void render()
        {
            int i, j;

            // Determines the number of tiles we have to print
            // in both directions.
            int numTilesX = (int)Math.Ceiling((double)_width / _texture.Width);
            // Ceiling gives one extra tile for the leftover strip, e.g. a 300-wide region with a
            // 128-wide texture needs 3 columns, the last clipped to 44 pixels.
            int numTilesY = (int)Math.Ceiling((double)_height / _texture.Height);

            // Determines the bounds of the region where we want to draw the
            // background.
            float left = _parent.X + this.X - GameData.virtualCam.X;
            // Subtracting the camera turns world coordinates into screen coordinates, so the
            // region scrolls with the view.
            float top = _parent.Y + this.Y - GameData.virtualCam.Y;

            // Every tile is clipped to this rectangle, which keeps the partial tiles at the far
            // edge inside the region.
            Rectangle bounds = new Rectangle((int)left, (int)top, _width, _height);

            // Initializes the origin to point to the left-top
            // corner of the region where we want to draw tiles.
            Vector2 origin = new Vector2 (left, top);

            if (leftConstant)
            {
                if (topConstant)
                {
                    for (i = 0; i < numTilesX; i++)
                    {
                        // Resets the origin to the top of the region
                        // for the next column.
                        origin.Y = top;
                        for (j = 0; j < numTilesY; j++)
                        {
                            drawTile(origin.X, origin.Y, bounds);

                            // Sets the origin so that the next tile is drawn
                            // just beneath the one we just drew.
                            origin.Y += _texture.Height;
                        }

                        // Sets the origin so that the next tile is drawn to the right
                        // of the one we just drew.
                        origin.X += _texture.Width;
                    }
                }
                else
                {
                    for (i = 0; i < numTilesX; i++)
                    {
                        // The column starts flush with the bottom edge, e.g. a 300-high region
                        // with a 128-high texture starts at top+172 and ends at top-84, which
                        // clipping trims away.
                        origin.Y = top + _height - _texture.Height;

                        for (j = numTilesY - 1; j >= 0; j--)
                        {
                            drawTile(origin.X, origin.Y, bounds);

                            origin.Y -= _texture.Height;
                        }

                        // Sets the origin so that the next tile is drawn to the right
                        // of the one we just drew.
                        origin.X += _texture.Width;
                    }
                }
            }
            else
            {
                // The first column is flush with the right edge, and the loop then steps left.
                origin.X = left + _width - _texture.Width;

                if (topConstant)
                {
                    for (i = numTilesX - 1; i >= 0; i--)
                    {
                        // Resets the origin to the top of the region
                        // for the next column.
                        origin.Y = top;
                        for (j = 0; j < numTilesY; j++)
                        {
                            drawTile(origin.X, origin.Y, bounds);

                            // Sets the origin so that the next tile is drawn
                            // just beneath the one we just drew.
                            origin.Y += _texture.Height;
                        }

                        // Sets the origin so that the next tile is drawn to the left
                        // of the one we just drew.
                        origin.X -= _texture.Width;
                    }
                }
                else
                {
                    for (i = numTilesX - 1; i >= 0; i--)
                    {
                        origin.Y = top + _height - _texture.Height;

                        for (j = numTilesY - 1; j >= 0; j--)
                        {
                            drawTile(origin.X, origin.Y, bounds);

                            origin.Y -= _texture.Height;
                        }

                        // Sets the origin so that the next tile is drawn to the left
                        // of the one we just drew.
                        origin.X -= _texture.Width;
                    }
                }
            }

        }

        /// <summary>
        /// Tiles that lie wholly outside the bounds intersect to an empty rectangle, so they draw
        /// nothing.
        /// </summary>
        protected void drawTile(float x, float y, Rectangle bounds)
        {
            // Stores the location and size of the rectangle representing 
            // the region of the backbuffer where we want to draw the tile
            Rectangle tileDrawRegion = new Rectangle(
                (int)x,
                (int)y,
                _texture.Width,
                _texture.Height);

            // Finds the intersection between this rectangle and the clipping
            // rectangle.
            Rectangle clippedDrawRegion =
                Rectangle.Intersect(tileDrawRegion, bounds);

            // The source rectangle is set to begin at the upper-left corner of the 
            // destination rectangle.  This way the source rectangle offsets the 
            // proper amount.

            tileDrawRegion.X = clippedDrawRegion.X - tileDrawRegion.X;
            // The source rectangle starts at the clipped corner's offset inside the tile, e.g. a
            // tile at y=-20 clipped to y=0 reads texture rows from 20.
            tileDrawRegion.Y = clippedDrawRegion.Y - tileDrawRegion.Y;

            // The source rectangles width and height are set equal to the
            // clipped destination rectangle's width and height to remain proportional
            // to the destination rectangle so that the texture doesn't become 
            // distorted.
            tileDrawRegion.Width = clippedDrawRegion.Width;
            // The source has the same size as the destination, so the texture is cropped rather
            // than stretched.
            tileDrawRegion.Height = clippedDrawRegion.Height;


            GameData.SPRITEBATCH.Draw(
                _texture,
                clippedDrawRegion,
                tileDrawRegion,
                Color.White);
	    }
    }
}
