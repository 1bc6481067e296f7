/*
 * A UI entity that holds one of two states, Checked or Unchecked, and starts Unchecked. The state
 * is stored as a general Enum, so callers set and compare ButtonState values through currentState.
 */
using System;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.effects;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.core;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework.Graphics;

namespace DaldeRio.engineCore.ui
{
    public class Checkbox : Entity
    {
        protected Enum state;
        public enum ButtonState
        {
            Checked,
            Unchecked
        };

        public Enum currentState
        {
            get
            {
                return state;
            }
            set
            {
                if (state == value)
                {
                    return;
                }
                this.state = value;
            }
        }

        public Checkbox(float xVal, float yVal)
            : base(xVal, yVal)
        {
            // Loads its assets from the UI content type, draws with relative off, and starts in
            // the Unchecked state.
            ContentType = AssetLoader.ContentType.UI;
            renderObject.relative = false;
            currentState = ButtonState.Unchecked;
        }
    }
}
