/*
 * Draws a string with a SpriteFont, either as one block or, once TextboxWidth is set, word-wrapped
 * to that width and split into lines. Setting Text, TextboxWidth, TextboxHeight or Font reruns the
 * wrapping, so the font must be set before the text, as both constructors do. Render adds the
 * parent entity's position to its own offset each call and draws each line shifted by LineOffest,
 * stopping at TextboxHeight or MaxLines. Width and Height report the box size when one is set and
 * measure the text otherwise.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.objects;

namespace DaldeRio.engineCore.ui 
{
    public class TextObject : DaldeRio.engineCore.objects.Entity 
    {
        public enum Alignment { Left, Right, Center };

        protected Entity _parent;
        protected SpriteFont _font;
        protected string _fontId;
        /// <summary>
        /// Single.MaxValue means no box: the text is not wrapped and sizes are measured from the
        /// text.
        /// </summary>
        protected float _textboxWidth = Single.MaxValue;
        protected float _textboxHeight = Single.MaxValue;
        /// <summary>
        /// Only limits how many wrapped lines Render draws.
        /// </summary>
        protected uint _maxLines = uint.MaxValue;
        protected Vector2 _position;
        /// <summary>
        /// Scratch value for Render: _position plus the parent's position.
        /// </summary>
        protected Vector2 _renderPosition;
        protected string _text;
        /// <summary>
        /// Lines produced by the wrapping; this stays null until text is set while a box width
        /// exists.
        /// </summary>
        protected string[] _lines;
        public bool Visible { get; set; }
        public Alignment Align { get; set; }
        public float Layer { get; set; }
        public Color Color { get; set; }
        protected Texture2D _debugTexture = null;

        public float TextboxWidth
        {
            get { return _textboxWidth; }
            // Rewraps the current text against the new width.
            set { _textboxWidth = value; Text = _text; }
        }

        public float TextboxHeight
        {
            get { return _textboxHeight; }
            set { _textboxHeight = value; Text = _text; }
        }

        public uint MaxLines
        {
            get { return _maxLines; }
            // 0 is ignored, so at least one line is always allowed.
            set { if(value >= 1) _maxLines = value; }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // A null value leaves the text unchanged. Font relies on this when it reruns Text
                // before any text exists.
                if (value == null) return;

                _text = value;
                // Turns the two-character sequence of a backslash followed by n into a real
                // newline.
                _text = _text.Replace("\\n", "\n");
                // With no box, no wrapping is done and _lines keeps its old value.
                if (TextboxWidth == Single.MaxValue) return;

                int length = _text.Length;
                int i = -1;
                int lineStart = 0;

                while (++i < length)
                {
                    // Measures the line so far, up to but not including character i.
                    int width = (int)_font.MeasureString(_text.Substring(lineStart, i - lineStart)).X;
                    if (width > TextboxWidth)
                    {
                        int j = i + 1;

                        // Walks back from the overflow point to the nearest space in the current
                        // line; that space becomes the break.
                        while (--j > lineStart)
                        {
                            if (_text[j] == ' ') break;
                        }

                        // No space in the current line: the word cannot be broken, so it stays
                        // whole and the scan goes on to the next space.
                        if (j == lineStart) continue;

                        // Swaps the space for a newline, keeping the length the same. With
                        // 10-pixel characters and a width of 50, "aa bb cc" overflows at i = 6,
                        // and the space at index 5 becomes the break, giving "aa bb" and "cc".
                        _text = _text.Insert(j + 1, "\n");
                        _text = _text.Remove(j, 1);
                        length = _text.Length;
                        i++;
                        // The next measurement starts at the inserted newline.
                        lineStart = j;
                    }
                }
                List<string> lines = new List<string>();

                var last = 0;
                var lineEnd = 0;

                // Splits on newlines. A trailing newline adds no empty line, and empty text gives
                // no lines.
                while (last < _text.Length)
                {
                    lineEnd = Array.IndexOf<char>(_text.ToCharArray(), '\n', last);
                    if (lineEnd == -1) lineEnd = _text.Length;
                    lines.Add(_text.Substring(last, lineEnd - last));
                    last = lineEnd + 1;
                }
                _lines = lines.ToArray();
                if (_debugTexture != null) _debugTexture.Dispose();
                // Rebuilt at the current Width by Height on each wrap, after the old texture is
                // disposed.
                _debugTexture = Utils.ColorTexture.Create(GameData.GRAPHICSDEVICE, (int)Width, (int)Height, Color.GreenYellow);
            }
        }

        public float X
        {
            get { return _position.X; }
            set { _position.X = value; }
        }

        public float Y
        {
            get { return _position.Y; }
            set { _position.Y = value; }
        }

        public int LineHeight
        {
            get { return _font.LineSpacing; }
        }

        public string Font
        {
            get { return _fontId; }
            // Loads the font as UI content, then reruns Text so the wrapping uses the new
            // measurements.
            set { _fontId = value; _font = AssetLoader.Load<SpriteFont>(_fontId, AssetLoader.ContentType.UI); Text = _text; }
        }

        public float Width
        {
            get
            {
                if (_font == null || Text == null) return 0;
                // With a box, the width is the box width whatever the text length.
                return _textboxWidth != Single.MaxValue ? _textboxWidth : _font.MeasureString(Text).X;
            }
        }

        public float HalfWidth
        {
            get
            {
                return (_font != null) ? Width * 0.5f : 0;
            }
        }

        public float Height
        {
            get
            {
                if (_font == null || Text == null) return 0;
                if (_textboxWidth != Single.MaxValue)
                {
                    // Wrapped text with no box height is line spacing times line count: 20-pixel
                    // spacing and 3 lines give 60.
                    return (_textboxHeight != Single.MaxValue) ? _textboxHeight : (_font.LineSpacing * ((_lines != null) ? _lines.Length : 1));
                }
                else
                {
                    return (_textboxHeight != Single.MaxValue) ? _textboxHeight : _font.MeasureString(Text).Y;
                }
            }
        }

        public float HalfHeight
        {
            get
            {
                return (_font != null) ? Height * 0.5f : 0;
            }
        }

        public float CenteredX
        {
            get
            {
                // Left edge that centres the text in the back buffer: a width of 800 with text 200
                // wide gives 300.
                return GameData.bufferWidth * 0.5f - (Width * 0.5f);
            }
        }

        public float CenteredY
        {
            get
            {
                return GameData.bufferHeight * 0.5f - (Height * 0.5f);
            }
        }
        #region Contructor

        public TextObject(string text, string font, float xVal = 0, float yVal = 0, float layer = 0)
        {
            Color = Color.White;
            Font = font;
            Text = text;
            Layer = layer;
            Align = TextObject.Alignment.Left;
            Visible = true;
            _position = new Vector2(xVal, yVal);
        }

        /// <summary>
        /// The position is an offset from entity, and the layer is the entity's layer minus
        /// layerOffset, taken once here.
        /// </summary>
        public TextObject(string text, string font, Entity entity, float xVal = 0, float yVal = 0, float layerOffset = 0)
        {
            Color = Color.White;
            Font = font;
            Text = text;
            Layer = entity.layer - layerOffset;
            Align = TextObject.Alignment.Left;
            Visible = true;
            _parent = entity;
            _renderPosition = new Vector2();
            _position = new Vector2(xVal, yVal);
        }

        #endregion

        public override void render()
        {
            Render();
            base.render();
        }

        public virtual void Render()
        {
            // Recomputed on every call, so the text follows its parent as it moves.
            _renderPosition.X = _position.X;
            _renderPosition.Y = _position.Y;
            if (_parent != null)
            {
                _renderPosition.X += _parent.X;
                _renderPosition.Y += _parent.Y;
            }

            if (_font == null) return;
            if (!Visible) return;
            if (_textboxWidth == Single.MaxValue)
            {
                // Unboxed text is drawn in one call, and the SpriteFont handles any newlines.
                GameData.SPRITEBATCH.DrawString(_font, Text, _renderPosition, Color, 0, Vector2.Zero, 1, SpriteEffects.None, Layer);
            }
            else
            {
                if (_lines == null) return;
                Vector2 renderPosition = _renderPosition;
                // Each line is drawn before the stop check, so the line that crosses the height
                // still shows: with 20-pixel spacing and a height of 50, three lines are drawn.
                for (int i = 0; i < _lines.Length; i++)
                {
                    renderPosition.X = _renderPosition.X + LineOffest(_lines[i]);
                    GameData.SPRITEBATCH.DrawString(_font, _lines[i], renderPosition, Color, 0, Vector2.Zero, 1, SpriteEffects.None, Layer);
                    renderPosition.Y += _font.LineSpacing;
                    // Stops once the pen passes TextboxHeight below the top of the box or MaxLines
                    // lines are drawn.
                    if (renderPosition.Y - _renderPosition.Y > TextboxHeight || i + 1 == _maxLines) break;
                }
            }
        }

        /// <summary>
        /// Offset from the box's left edge: with a 200-pixel box and a 120-pixel line, Right gives
        /// 80 and Center gives 40. It is only called when a box width is set.
        /// </summary>
        protected float LineOffest(string line)
        {
            switch (Align)
            {
                case Alignment.Left:
                    return 0;
                case Alignment.Right:
                    return TextboxWidth - _font.MeasureString(line).X;
                case Alignment.Center:
                    return TextboxWidth * 0.5f - _font.MeasureString(line).X * 0.5f;
            }
            return 0;
        }

    }
}
