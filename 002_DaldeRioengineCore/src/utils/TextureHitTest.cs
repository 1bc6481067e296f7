/*
 * Pixel-accurate hit tests against a texture's alpha channel, checking a point, a rectangle or
 * another texture. The first two tests keep the colour data of the last texture they read in
 * static fields, so repeated tests on the same texture skip GetData. The texture-versus-texture
 * test reads both textures on every call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DaldeRio.engineCore.utils
{
	public class TextureHitTest
	{
		/// <summary>
		/// Shared by all callers and keyed only by the texture reference.
		/// </summary>
		private static Texture2D _lastTexture = null;
		private static Color[] data = null;
		private static Color colorPoint;

		public static bool hitTest(Texture2D textureA, Vector2 pointA, uint thresholdA, Vector2 pointB)
		{
			if (textureA == null) return false;

			// Converts pointB to texture coordinates. For example, a texture at (100,50) and a
			// point at (110,53) give pixel (10,3), read at index 10 + 3 * Width.
			Vector2 offset = pointB - pointA;
			if (offset.X >= textureA.Width || offset.Y >= textureA.Height || offset.X < 0 || offset.Y < 0) return false;

			if (textureA != _lastTexture)
			{
				_lastTexture = textureA;
				data = new Color[textureA.Width * textureA.Height];
				textureA.GetData<Color>(data);
			}

			colorPoint = data[(int)offset.X + (int)offset.Y * textureA.Width];

			// The alpha being compared runs from 0 to 255, so a threshold of 0 hits any pixel
			// inside the texture and anything above 255 never hits.
			if ((colorPoint.A >= thresholdA))
				return true;

			return false;
		}

		public static bool hitTest(Texture2D textureA, Vector2 pointA, uint thresholdA, Rectangle rectB, int fidelity = 1)
		{
			if (textureA == null) return false;

			Rectangle boundingA = new Rectangle((int)pointA.X, (int)pointA.Y, textureA.Width, textureA.Height);
			// With no overlap, Intersect returns an empty rectangle, so right equals left, the
			// loops never run and the result is false.
			Rectangle intersection = Rectangle.Intersect(boundingA, rectB);

			if (textureA != _lastTexture)
			{
				_lastTexture = textureA;
				data = new Color[textureA.Width * textureA.Height];
				textureA.GetData<Color>(data);
			}

			int left = (int)(intersection.X - pointA.X);
			int right = left + intersection.Width;
			int top = (int)(intersection.Y - pointA.Y);
			int bottom = top + intersection.Height;

			// fidelity is the sampling step: 2 samples every second column and row, trading
			// accuracy for speed.
			for (int x = left; x < right; x += fidelity)
			{
				for (int y = top; y < bottom; y += fidelity)
				{
					colorPoint = data[x + y * (textureA.Width)];
					if ((colorPoint.A >= thresholdA))
						return true;
				}
			}
			return false;
		}

		public static bool hitTest(Texture2D textureA, Vector2 pointA, uint thresholdA, Texture2D textureB, Vector2 pointB, uint thresholdB, int fidelity = 1)
		{
			if (textureA == null) return false;

			Rectangle boundingA = new Rectangle((int)pointA.X, (int)pointA.Y, textureA.Width, textureA.Height);
			Rectangle boundingB = new Rectangle((int)pointB.X, (int)pointB.Y, textureB.Width, textureB.Height);
			Rectangle intersection = Rectangle.Intersect(boundingA, boundingB);

			Color[] dataA = new Color[textureA.Width * textureA.Height];
			Color[] dataB = new Color[textureB.Width * textureB.Height];

			textureA.GetData<Color>(dataA);
			textureB.GetData<Color>(dataB);

			// Walks the shared area and converts each point to each texture's own pixel
			// coordinates. Texture B is read only where A meets its threshold.
			for (int xO = 0; xO < intersection.Width; xO += fidelity)
			{
				for (int yO = 0; yO < intersection.Height; yO += fidelity)
				{
					int pixelX = xO + intersection.X - (int)pointA.X;
					int pixelY = yO + intersection.Y - (int)pointA.Y;

					Color pixelA = dataA[pixelX + pixelY * textureA.Width];

					if (pixelA.A >= thresholdA)
					{
						pixelX = xO + intersection.X - (int)pointB.X;
						pixelY = yO + intersection.Y - (int)pointB.Y;

						Color pixelB = dataB[pixelX + pixelY * textureB.Width];
						if (pixelB.A >= thresholdB)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
