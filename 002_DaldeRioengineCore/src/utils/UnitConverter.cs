/*
 * Converts between pixel and tile coordinates using GameData's tile size.
 */
using System;
using Microsoft.Xna.Framework;

namespace DaldeRio.engineCore.utils {
	public class UnitConverter {
		public static Point pixelToTilePoint(Point input) {
			// Floor rather than integer truncation keeps negative pixels in the correct tile: with
			// tileWidth 32, X 33 maps to tile 1 and X -1 to tile -1, not 0.
			return new Point {
				X = ( int )Math.Floor(( float )input.X / GameData.tileWidth),
				Y = ( int )Math.Floor(( float )input.Y / GameData.tileHeight)
			};
		}
		public static Point tilePointToPixel(Point input) {
			// Gives the top-left pixel of the tile, so it undoes pixelToTilePoint only up to the
			// offset within a tile.
			return new Point {
				X = input.X * (int)GameData.tileWidth,
				Y = input.Y * (int)GameData.tileHeight
			};
		}
	}
}
