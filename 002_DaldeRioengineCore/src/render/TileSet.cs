using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.utils;

namespace DaldeRio.engineCore.render
{
	/// <summary>
	/// A TileSet has an image with tiles of the same size uniformly arranged.
	/// </summary>
	class TileSet
	{
		public int firstGID;              // The first global ID to be stored in this set
		/// <summary>
		/// Large default so hasGid accepts any GID before an image is set.
		/// </summary>
		public int numTiles = 16777215;   // Number of tiles in the set. Calculated from numRows * numCols.
		public int numRows = 1;		      // Number of rows of tiles in the image
		public int numCols = 1;           // Number of columns of tiles in the image
		public string name;               // Set by the TMX
		public int tileWidth;             // Set by the TMX
		public int tileHeight;            // Set by the TMX
		public int spacing;               // Set by the TMX
		public int margin;                // Set by the TMX
		public string imageSource;        // The path to the image used, set by the TMX, read the image with this path
		private Texture2D _image;         // The image that holds the tiles
		public Texture2D image
		{
			get { return _image; }
			set 
            { 
                _image = value;
                if (_image == null) return;
				// After setting the image, calculate the number of rows and columns (past the margin, with spacing between tiles) and recalculate the total number of tiles
				numCols = (int)Math.Floor((double)(value.Width - margin + spacing) / (tileWidth + spacing));
				numRows = (int)Math.Floor((double)(value.Height - margin + spacing) / (tileHeight + spacing));
				numTiles = numRows * numCols;
			}
		}

		/// <summary>
		/// Checks if the given GID (Global ID) exists within the set.
		/// </summary>
		/// <param name="gid"></param>
		/// <returns></returns>
		public bool hasGid(int gid)
		{
			// Valid range is firstGID up to firstGID + numTiles - 1.
			return (gid >= firstGID && gid < firstGID + numTiles);
		}

		/// <summary>
		/// Takes a global ID and returns the local ID. This ID starts at 0, not the firstGID.
		/// </summary>
		/// <param name="gid"></param>
		/// <returns></returns>
		public int fromGid(int gid)
		{
			return gid - firstGID;
		}

		/// <summary>
		/// Takes a local ID and returns a Global ID.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public int toGid(int id)
		{
			return firstGID + id;
		}

		/// <summary>
		/// Takes a local ID and returns a corresponding Rectangle which encapsulates the tile.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Rectangle getRect(int id)
		{
			// Row-major order: with 4 columns, id 6 is column 2, row 1; tiles start after the margin
			// and are spacing apart.
			return new Rectangle(margin + (id % numCols) * (tileWidth + spacing), margin + (id / numCols) * (tileHeight + spacing), tileWidth, tileHeight);
		}
	}
}
