/*
 * Shows a control prompt of one or two button icons plus a text label, picks keyboard or gamepad
 * icons from the focus group's control mode, and sizes the hitbox to fit. Guide maps each
 * supported key to a pair of sprite names, keyboard first and gamepad second, and is filled once
 * on the first construction. The constructor stores the key and focus group and calls update at
 * once, so icons, layout and hitbox are ready before the first frame. update then repeats icon
 * choice and layout every frame, so the prompt follows controller changes.
 */
using System;
using System.Collections.Generic;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework;

namespace BrabeVik.ui.elements
{
    public class InputElement : Entity
    {
        public enum LabelPosition { Right, Left };

        /// <summary>
        /// Index 0 is the keyboard sprite name and index 1 the gamepad one. The key passed in must
        /// be one added in InitializeGuide, or the dictionary lookup throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<GameInput.Key, string[]> Guide;

        public LabelPosition Position { get; set; }

        private TextObject _label;
        private RenderObject _primeInput, _altInput;
        private GameInput.Key _key;
        private FocusGroup _focusGroup;

        public InputElement(GameInput.Key key, FocusGroup inputReference, string label = "", float x = 0.0f, float y = 0.0f)
            : base(x, y)
        {
            if (Guide == null)
                InitializeGuide();

            Position = LabelPosition.Right;

            ContentType = AssetLoader.ContentType.UI;

            _key = key;
            _focusGroup = inputReference;
            _primeInput = new RenderObject(this);
            _altInput = new RenderObject(this);
            _label = new TextObject(label, "font/Menu_20pt", x, y);
            update();
        }

        public override void update()
        {
            base.update();

            // On Xbox only the gamepad icon is set, and _altInput keeps whatever sprite it had.
            if (GameData.XBOX)
                _primeInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][1], AssetLoader.ContentType.Default));
            else
            {
                switch (_focusGroup.CurrentControlMode)
                {
                    // Either device may be used, so the keyboard icon goes first and the gamepad
                    // icon second.
                    case FocusGroup.ControlMode.ANY:
                        _primeInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][0], AssetLoader.ContentType.Default));
                        _altInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][1], AssetLoader.ContentType.Default));
                        break;
                    case FocusGroup.ControlMode.SPECIFIED:
                        // With no specific controller chosen, the primary input's type decides;
                        // only one icon is shown, so _altInput is cleared below.
                        if (_focusGroup.SpecifiedController == null)
                        {
                            if (GameInput.PrimaryInput.InputType.Equals(GameInput.InputType.KEYBOARD))
                                _primeInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][0], AssetLoader.ContentType.Default));
                            else
                                _primeInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][1], AssetLoader.ContentType.Default));
                        }
                        else
                        {
                            if (_focusGroup.SpecifiedController.InputType.Equals(GameInput.InputType.KEYBOARD))
                                _primeInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][0], AssetLoader.ContentType.Default));
                            else
                                _primeInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][1], AssetLoader.ContentType.Default));
                        }
                        _altInput.useSpriteSheet(null);
                        break;
                    case FocusGroup.ControlMode.PRIMARY_ONLY:
                        if (GameInput.PrimaryInput.InputType.Equals(GameInput.InputType.KEYBOARD))
                            _primeInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][0], AssetLoader.ContentType.Default));
                        else
                            _primeInput.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", Guide[_key][1], AssetLoader.ContentType.Default));
                        _altInput.useSpriteSheet(null);
                        break;
                }
            }

            //Preform rendering calculations
            if (Position.Equals(LabelPosition.Right))
            {
                // Icon X values are offsets with no X added, while the label is a separate
                // TextObject whose X includes the entity's X. With a 40-wide prime and 40-wide alt
                // icon, alt sits at 45 and the label at X + 90.
                _primeInput.X = 0;
                if (_altInput.spriteSheet != null)
                {
                    _altInput.X = _primeInput.X + _primeInput.renderRect.Width + 5;
                    _label.X = X + _altInput.X + _altInput.renderRect.Width + 5;
                }
                else
                {
                    _label.X = X + _primeInput.renderRect.Width + 5;
                }
            }
            else
            {
                // The label comes first, and the prime icon follows after the label's width plus a
                // 5-pixel gap.
                _label.X = X;
                _primeInput.X = _label.Width + 5;
                if (_altInput.spriteSheet != null)
                {
                    _altInput.X = _primeInput.X + _primeInput.renderRect.Width + 5;
                }
            }

            // Centres the alt icon and the label vertically against the prime icon's height.
            if (_altInput.spriteSheet != null)
                _altInput.Y = _primeInput.renderRect.Height * 0.5f - _altInput.renderRect.Height * 0.5f;
            _label.Y = Y + _primeInput.renderRect.Height * 0.5f - _label.HalfHeight;

            int height = 0;
            int width = 0;

            // Width is the prime icon, the label and one 5-pixel gap, plus the alt icon and
            // another gap when shown. With a 100-wide label in the example above this is 40 + 100
            // + 5 + 45 = 190.
            width = _primeInput.renderRect.Width + (int)_label.Width + 5;

            if (_altInput.spriteSheet != null)
            {
                width += _altInput.renderRect.Width + 5;
            }


            // Height is the tallest of the two icons and the label.
            height = _primeInput.renderRect.Height;
            if (height < _altInput.renderRect.Height)
            {
                height = _altInput.renderRect.Height;
            }
            if (height < _label.Height)
            {
                height = (int)_label.Height;
            }

            setHitbox(width, height, 0, 0);
        }

        public override void render()
        {
            base.render();
            // Icons draw after the base entity and the label last, so the label sits on top.
            _primeInput.render();
            _altInput.render();
            _label.Render();
        }

        private static void InitializeGuide()
        {
            // Runs only while Guide is null, so the five entries are added once and shared by
            // every InputElement.
            Guide = new Dictionary<GameInput.Key, string[]>();
            Guide.Add(GameInput.Key.A, new string[] { "ZButton", "AButtonGraphic" });
            Guide.Add(GameInput.Key.B, new string[] { "XButton", "BButtonGraphic" });
            Guide.Add(GameInput.Key.Start, new string[] { "EnterButton", "StartButtonGraphic" });
            Guide.Add(GameInput.Key.Back, new string[] { "BackspaceButtonFullGraphic", "BackButtonGraphic" });
            Guide.Add(GameInput.Key.Y, new string[] { "VButton", "YButtonGraphic" });
        }


    }
}
