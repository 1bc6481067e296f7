/*
 * A focusable menu element that draws a preference label sprite. Left and right arrow sprites are
 * drawn only while the element has focus.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework.Graphics;

namespace BrabeVik.ui.elements
{
	public class PreferenceElement : FocusElement
	{
		RenderObject _leftArrow;
		RenderObject _rightArrow;
		public PreferenceElement() : base(0,0, Rectangle.Empty)
		{
			renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "SelectPreferenceText", ContentType));
			_leftArrow = new RenderObject(this){X = -35, Y = -10};
			_leftArrow.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "LeftArrow_Active", ContentType));
			// The right arrow sits 5 pixels past the label's width, and the left arrow sits 35
			// pixels before it. Both are raised 10 pixels.
			_rightArrow = new RenderObject(this){X = renderObject.renderRect.Width + 5, Y = -10};
			_rightArrow.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "RightArrow_Active", ContentType));
		}

		public override void render()
		{
			base.render();
			// The arrows are drawn after the label and only while Focus is set. This shows which
			// element the left and right input would change.
			if(Focus)
			{
				_leftArrow.render(null);
				_rightArrow.render(null);
			}
		}
	}

}
