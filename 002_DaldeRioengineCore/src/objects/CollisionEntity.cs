/*
 * Invisible level geometry of type "LEVEL", used only as a collision mask. The shape comes either
 * from a sprite sheet's pixels or from a rectangle.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.render;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.utils;
using dataClasses.spriteSheetData;

namespace DaldeRio.engineCore.objects
{
	public class CollisionEntity : Entity
	{
		public const string TYPE = "LEVEL";
		public bool yFlipped;

		public CollisionEntity(float xVal, float yVal, SpriteSheet spriteSheet)
			: base(xVal, yVal, null)
		{
			// With a null sprite sheet the entity gets no mask, and neither type nor Visible is
			// set here.
			if (spriteSheet != null)
			{
				this.mask = new Pixelmask(spriteSheet,0,0);
                type = TYPE;
                Visible = false;
            }
        }

		public CollisionEntity(float xVal, float yVal, Rectangle rectangle)
			: base (xVal, yVal, null)
		{
			this.mask = new Hitbox(rectangle.Width, rectangle.Height, rectangle.X, rectangle.Y);
            type = TYPE;
            Visible = false;
        }
	}
}
