/*
 * Draws an entity's texture each frame, either as a whole still texture or as one frame of a
 * sprite sheet whose frames carry source rectangles, offsets and hold counts. render works out a
 * screen position, with or without the camera, lets setupRender choose the frame rectangle and
 * advance the animation, then draws at the entity's layer depth. When the last frame ends, the
 * optional callback runs, then the sheet's end action loops or holds. Holding sets locked, so
 * later renders reuse the stored offsets and rectangle without advancing. renderRect reports the
 * current frame's world-space bounds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DaldeRio.engineCore.objects
{
    public class RenderObject
    {
        public delegate void callbackDelegate();

        /// <summary>
        /// Scratch values shared by every RenderObject; render overwrites them before each use.
        /// </summary>
        protected static Point point = new Point();
        protected static Vector2 vector = new Vector2();

        protected Entity _parent;

        public string spritesheetPath;
        public string keyString;

        public int animationFrame { get; protected set; }
        /// <summary>
        /// Count of setupRender calls spent on the current frame, compared with that frame's
        /// frameHold.
        /// </summary>
        protected int animationHoldI;

        public float X { get; set; }
        public float Y { get; set; }

        protected bool _flipped;

        protected Texture2D texture;

        public SpriteSheet spriteSheet { get; protected set; }
        public Texture2D getTexture() { return texture; }
        public bool hasTexture { get { return texture != null; } }

        public Color color = new Color {R=255, G=255,B=255, A=255};
        public Vector2 scale = new Vector2(1,1);

        protected Dictionary<string, SpriteSheet> dSpriteSheets = new Dictionary<string, SpriteSheet>();

        public float layerOffset;

        protected Rectangle _renderRect = new Rectangle();
        public Vector2 origin = new Vector2();
        public bool relative = true;

        /// <summary>
        /// Offsets of the last set-up frame, added again on each render while locked.
        /// </summary>
        protected int xOffset;
        protected int yOffset;

        protected Rectangle rect = new Rectangle();
        public float rotation = 0f;
        /// <summary>
        /// While true, render skips setupRender, so frame, flip effects and source rectangle stay
        /// as last set up.
        /// </summary>
        public bool locked = false;
        protected SpriteEffects sE;
        protected callbackDelegate callback;
        protected bool repeat = false;

        public RenderObject(Entity parent)
        {
            animationFrame = 0;
            spriteSheet = null;
            _parent = parent;
        }

        /// <summary>
        /// Draws nothing without a texture. Example: X 2.5, parent X 10, camera X 4 gives
        /// floor(8.5) = 8 when relative and (int)12.5 = 12 otherwise.
        /// </summary>
        public virtual void render(SpriteBatch SB = null)
        {
            if (texture == null) return;

            //add X/Y, determine flip

            //run frame animations
            if (relative)
            {
                point.X = (int)Math.Floor(X + _parent.X - GameData.virtualCam.X);
                point.Y = (int)Math.Floor(Y + _parent.Y - GameData.virtualCam.Y);
            }
            else
            {
                point.X = (int)(X + _parent.X);
                point.Y = (int)(Y + _parent.Y);
            }


            if (!locked)
            {
                setupRender();
            }
            else
            {
                point.X += xOffset;
                point.Y += yOffset;
            }
            
            vector.X = point.X;
            vector.Y = point.Y;

            // Depth is the parent's layer plus layerOffset.
            if (SB != null)
            {
                SB.Draw(texture, vector, rect, color, rotation, origin, scale, sE, _parent._layer + layerOffset);
            }
            else
            {
                GameData.SPRITEBATCH.Draw(texture, vector, rect, color, rotation, origin, scale, sE, _parent._layer + layerOffset);
            }
        }

        /// <summary>
        /// Each call advances the hold counter, so it should run once per drawn frame.
        /// </summary>
        public void setupRender()
        {
            sE = SpriteEffects.None;
            if (_parent.flipped) sE = SpriteEffects.FlipHorizontally;
            if (_parent.flippedVertical) sE |= SpriteEffects.FlipVertically;

            if (spriteSheet == null)
            {
                // A still texture uses its whole bounds as the source rectangle.
                if (texture != null) rect = texture.Bounds;

                return;
            }

            // When flipped, the frame is mirrored inside the parent's width. Example: frame width
            // 20, xOffset 3, parent width 16 gives -(20 + 3 - 16) = -7.
            xOffset = _parent.flipped ? -(spriteSheet.data.animation[animationFrame].width + spriteSheet.data.animation[animationFrame].xOffset - (int)_parent.Width) : spriteSheet.data.animation[animationFrame].xOffset;
            yOffset = spriteSheet.data.animation[animationFrame].yOffset;

            point.X += xOffset;
            point.Y += yOffset;

            rect.X = spriteSheet.data.animation[animationFrame].x;
            rect.Y = spriteSheet.data.animation[animationFrame].y;
            rect.Width = spriteSheet.data.animation[animationFrame].width;
            rect.Height = spriteSheet.data.animation[animationFrame].height;

            // Example: with frameHold 3, a frame is shown for three calls before the next one.
            animationHoldI++;
            if (animationHoldI >= spriteSheet.data.animation[animationFrame].frameHold)
            {
                animationHoldI = 0;
                animationFrame++;
                if (animationFrame >= spriteSheet.data.animation.Length)
                {
                    if (callback != null)
                    {
                        callback.DynamicInvoke();
                    }
                    if (!repeat)
                    {
                        // Without repeat the callback fires only once.
                        callback = null;
                    }
                    // A callback that set another sheet, reset or moved the frame has already
                    // chosen what plays next, so the ended sheet's end action no longer applies.
                    if (spriteSheet == null || animationFrame < spriteSheet.data.animation.Length) return;

                    // Any end action other than "hold" restarts at frame 0.
                    switch (spriteSheet.data.animationEndAction)
                    {
                        case "loop":
                            animationFrame = 0;
                            break;
                        case "hold":
                            // Steps back onto the last frame and locks. Because setting the same
                            // sheet again returns early, the frame stays held until reset,
                            // useStill or a different sheet.
                            animationFrame--;
                            locked = true;
                            return;
                        default:
                            animationFrame = 0;
                            break;
                    }
                    
                }
            }
        }
        public void reset()
        {
            animationFrame = 0;
            animationHoldI = 0;
            locked = false;
        }
        public void useStill(Texture2D _texture) //No spritesheet, just a texture
        {
            locked = false;
            texture = _texture;
            spriteSheet = null;
        }
        /// <summary>
        /// The same Path and Key is a no-op that keeps frame, lock and callback. A new sheet loads
        /// its texture with the parent's content type, clears the callback and restarts. A sheet
        /// with null data goes through the null branch, which clears sheet and texture.
        /// </summary>
        public void useSpriteSheet(SpriteSheet _spriteSheet)
        {
            if (spriteSheet != null && _spriteSheet != null)
                if (_spriteSheet.Path == spriteSheet.Path && _spriteSheet.Key == spriteSheet.Key) return;
            locked = false;
            if (_spriteSheet != null)
            {
                spriteSheet = _spriteSheet;
                if (spriteSheet.data == null)
                {
                    useSpriteSheet(null);
                    return;
                }

                
                texture = utils.AssetLoader.Load<Texture2D>(spriteSheet.data.graphicPath, _parent.ContentType);

                spritesheetPath = _spriteSheet.Path;
                keyString = _spriteSheet.Key;

                callback = null;
                reset();

                // Single-frame sheets on a DecoEntity are set up once and locked, so later renders
                // skip setupRender.
                if (_parent is DecoEntity && spriteSheet.data.animation.Length == 1)
                {
                    setupRender();
                    locked = true;
                }
            }
            else
            {
                spriteSheet = null;
                texture = null;
                spritesheetPath = "";
                keyString = "";

                callback = null;
                reset();
            }
        }

        public void setCallback(callbackDelegate _callback, bool _repeat = false)
        {
            callback = _callback;
            repeat = _repeat;
        }

        /// <summary>
        /// A sheet must be set, since the frame count reads spriteSheet.data. A frame at or past
        /// the count wraps to 0.
        /// </summary>
        public void overrideFrame(int frame)
        {
            animationFrame = frame;
            if (frame >= getAnimationFrames()) animationFrame = 0;
            animationHoldI = 0;
        }

        public int getAnimationFrames()
        {
            return getAnimationFrames(spriteSheet);
        }

        public int getAnimationFrames(SpriteSheet ss)
        {
            int totalFrames = 0;
            foreach (dataClasses.spriteSheetData.SpriteSheetAnimationData an in ss.data.animation)
            {
                totalFrames++;
            }
            return totalFrames;
        }
        /// <summary>
        /// Sum of frameHold over all frames, the number of setupRender calls one pass takes.
        /// </summary>
        protected int getAnimationTotalFrames(SpriteSheet ss)
        {
            int totalFrames = 0;
            foreach (dataClasses.spriteSheetData.SpriteSheetAnimationData an in ss.data.animation)
            {
                totalFrames += an.frameHold;
            }
            return totalFrames;
        }

        /// <summary>
        /// Uses world position without the camera, the same flip and offset arithmetic as
        /// setupRender, and adds 1 to Y. A still texture uses its full size and no offset.
        /// </summary>
        public Rectangle renderRect
        {
            get
            {
                if (spriteSheet == null)
                {
                    if (texture != null)
                    {
                        _renderRect.X = (int)(X + _parent.X);
                        _renderRect.Y = (int)(Y + _parent.Y);
                        _renderRect.Width = texture.Width;
                        _renderRect.Height = texture.Height;
                        return _renderRect;
                    }
                    return Rectangle.Empty;
                }

                _renderRect.X = _parent.flipped ? (int)(X + _parent.X) - (spriteSheet.data.animation[animationFrame].width + spriteSheet.data.animation[animationFrame].xOffset - (int)_parent.Width) : (int)(X + _parent.X) + spriteSheet.data.animation[animationFrame].xOffset;
                _renderRect.Y = (int)(Y + _parent.Y) + spriteSheet.data.animation[animationFrame].yOffset + 1;
                _renderRect.Width = spriteSheet.data.animation[animationFrame].width;
                _renderRect.Height = spriteSheet.data.animation[animationFrame].height;
                return _renderRect;
            }
        }
    }
}
