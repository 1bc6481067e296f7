/*
 * Draws a horizontal bar from three sprites: a left cap, a fill stretched to the set width, and a
 * right cap moved to the fill's end. Width is clamped to Max_Width and drives both the fill's
 * scale and the cap's position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;

namespace BrabeVik.ui.elements {
    public class ScoreElement: DecoEntity {

        private RenderObject _left;
        private RenderObject _right;
        private RenderObject _fill;

        public const uint Max_Width = 375;

        public ScoreElement()
            : base(0, 0) {
            this.ContentType = AssetLoader.ContentType.UI;
            this._left = new RenderObject(this);
            this._left.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "ScoreElement_Left", this.ContentType));

            this._fill = new RenderObject(this);
            this._fill.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "ScoreElement_Fill", this.ContentType));
            this._fill.X = this._left.renderRect.Right;
            this._left.layerOffset = 0.2f;


            this._right = new RenderObject(this);
            this._right.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "ScoreElement_Right", this.ContentType));
            this._right.X = this._left.renderRect.Right;
        }

        public void SetWidthByPercent(double percent) {
            // For example, 0.5 gives 187 (187.5 truncated); any result above 375 is clamped by the
            // Width setter.
            this.Width = (uint)(Max_Width * percent);
        }

        public override uint Width {
            get {
                return base.Width;
            }
            set {
                base.Width = (value <= ScoreElement.Max_Width ? value : ScoreElement.Max_Width);

                // The right cap goes to the end of the fill, which begins at the left cap's right
                // edge.
                this._right.X = this.Width + this._left.renderRect.Right - this.X;
                // The fill is stretched relative to its sprite width; for example, a 4 px fill
                // sprite at Width 200 gets a scale of 50.
                this._fill.scale.X = (float)this.Width / this._fill.renderRect.Width;
            }
        }

        public override void render() {
            // The cap and fill sprites draw after the base entity, from left to right.
            base.render();
            this._left.render(null);
            this._fill.render(null);
            this._right.render(null);
        }
    }
}
