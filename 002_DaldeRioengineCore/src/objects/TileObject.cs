/*
 * Draws level tiles: a TileObject carries a collision byte and forwards its render calls to an
 * AnimatedTile. An AnimatedTile picks its frame from the static tileAnimationI counter shared by
 * all tiles, so tiles on the same sheet show the same frame. drawPrime turns that counter into a
 * source rectangle, and the draw overloads only blit that rectangle with the global render color.
 * The rectangle changes only when drawPrime runs, which useSpriteSheet does when the sheet
 * changes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.objects;
using dataClasses.levelStructure;

namespace DaldeRio.engineCore.objects
{
    public class TileObject
    {
        public const uint FLIPPED_HORIZONTALLY_FLAG = 0x80000000;
        public const uint FLIPPED_VERTICALLY_FLAG = 0x40000000;

        public byte collisionType;
        /// <summary>
        /// The render overloads call it directly, so it must be set first.
        /// </summary>
        protected AnimatedTile _tile;

        public AnimatedTile tile
        {
            get { return _tile; }
            set { _tile = value; }
        }

        public void render(Vector2 point)
        {
            _tile.draw(point);
        }

        public void render(Vector2 point, Vector2 scale)
        {
            _tile.draw(point, scale);
        }

        public void render(Rectangle rect)
        {
            _tile.draw(rect);
        }

        
    }

    public class AnimatedTile
    {
        /// <summary>
        /// Shared tick; its value modulo a sheet's total hold picks the frame.
        /// </summary>
        public static int tileAnimationI = 0;

        protected int animationI;
        protected int animationHoldI;
        protected int animationTotal;
        protected int animationTotalHold;

        protected Texture2D _texture;
        protected SpriteSheet _spriteSheet;
        public SpriteSheet spriteSheet { get { return _spriteSheet; } }

        public SpriteEffects sE;

        protected Rectangle rect = new Rectangle();

        /// <summary>
        /// The holds must sum above zero for the modulo. Example: holds 2, 3, 1 total 6; tick 10
        /// gives 4, then 4 - 2 = 2 and 2 - 3 = -1, so frame 1 is chosen.
        /// </summary>
        public void drawPrime()
        {
            animationTotal = getAnimationTotal(_spriteSheet);
            animationI = tileAnimationI % animationTotal;
            for (int i = 0, len = _spriteSheet.data.animation.Length; i < len; i++)
            {
                animationI -= _spriteSheet.data.animation[i].frameHold;
                if (animationI < 0)
                {
                    animationI = i;
                    break;
                }
            }

            rect.X = _spriteSheet.data.animation[animationI].x;
            rect.Y = _spriteSheet.data.animation[animationI].y;
            rect.Width = _spriteSheet.data.animation[animationI].width;
            rect.Height = _spriteSheet.data.animation[animationI].height;
        }

        /// <summary>
        /// Every overload draws nothing without a texture and uses no rotation, a zero origin and
        /// depth 0.
        /// </summary>
        public void draw(Vector2 point)
        {
            if (_texture == null) return;
            GameData.SPRITEBATCH.Draw(_texture, point, rect, GameData.RENDERCOLOR, 0, Vector2.Zero, 1, sE, 0);
        }

        public void draw(Vector2 point, Vector2 scale)
        {
            if (_texture == null) return;
            GameData.SPRITEBATCH.Draw(_texture, point, rect, GameData.RENDERCOLOR, 0, Vector2.Zero, scale, sE, 0);
        }

        /// <summary>
        /// Stretches the frame rectangle to fill drawRect.
        /// </summary>
        public void draw(Rectangle drawRect)
        {
            if (_texture == null) return;
            GameData.SPRITEBATCH.Draw(_texture, drawRect, rect, GameData.RENDERCOLOR, 0, Vector2.Zero, sE, 0);
        }

        protected int getAnimationTotal(SpriteSheet ss)
        {
            int totalFrames = 0;
            foreach (dataClasses.spriteSheetData.SpriteSheetAnimationData an in ss.data.animation)
            {
                totalFrames += an.frameHold;
            }
            return totalFrames;
        }

        /// <summary>
        /// Changing the sheet picks up the current frame straight away; the same Path and Key keeps
        /// the current state. A null sheet, or one without data, leaves the tile without a texture.
        /// </summary>
        public void useSpriteSheet(SpriteSheet spriteSheet) {
            if (_spriteSheet == null || spriteSheet == null || _spriteSheet.Path != spriteSheet.Path || _spriteSheet.Key != spriteSheet.Key)
            {
                animationI = 0;
                animationHoldI = 0;
                _spriteSheet = spriteSheet;
                // Tile textures always load into the Level content manager, so unloading Level
                // content drops them.
                _texture = _spriteSheet != null && _spriteSheet.data != null ? utils.AssetLoader.Load<Texture2D>(_spriteSheet.data.graphicPath, utils.AssetLoader.ContentType.Level) : null;
                
                if (_spriteSheet != null && _spriteSheet.data != null)
                {
                    drawPrime();
                }
                
            }
            
        }
        
    }
}
