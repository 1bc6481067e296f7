/*
 * Builds a layered sprite for an entity: an overlay sprite and a tintable color sprite taken from
 * the same sheet under two keys, plus any number of tentacle sprites. Render draws the overlay,
 * then the color layer, then the tentacles in the order they were added. GetColor and SetColor
 * touch only the color layer. dispose nulls both layer references, so calling Render, GetColor or
 * SetColor after it throws.
 */
using System;
using System.Collections.Generic;
using DaldeRio.engineCore.objects;
using Microsoft.Xna.Framework;
using dataClasses.levelStructure;
using DaldeRio.engineCore.utils;
using BrabeVik.objects;
using DaldeRio.engineCore.core;

namespace BrabeVik.effects
{
    public class GraphicElement
    {
        private Entity _parent;
        private RenderObject _primaryElement;
        private RenderObject _colorElement;
        private List<RenderObject> _tentacles;

        public GraphicElement(Entity parent, string elementPath, string overlayKey, string colorKey)
        {
            _parent = parent;
            _tentacles = new List<RenderObject>();

            _primaryElement = new RenderObject(_parent);
            _primaryElement.useSpriteSheet(SpriteSheet.getSpriteSheet(elementPath, overlayKey));
            // The overlay, the color layer (left at its default) and the tentacles (+0.0000001)
            // get different layer offsets, so they do not share one depth.
            _primaryElement.layerOffset = -0.00001f;

            _colorElement = new RenderObject(_parent);
            _colorElement.useSpriteSheet(SpriteSheet.getSpriteSheet(elementPath, colorKey));
        }

        public void dispose()
        {
            _colorElement = null;
            _primaryElement = null;
            _tentacles.Clear();
        }

        public Color GetColor()
        {
            return _colorElement.color;
        }

        public void SetColor(Color color)
        {
            _colorElement.color = color;
        }

        /// <summary>
        /// Forwards the TentacleData fields to the overload below.
        /// </summary>
        public void AddTentacle(TentacleData data)
        {
            AddTentacle(data.Type, data.X, data.Y, data.Rotation, data.Scale);
        }

        /// <summary>
        /// A NaN rotation becomes a random angle in [0, 2π). A NaN scale becomes (1, 1); any other
        /// scale sets only X, with Y fixed at 1, so passing -1 asks TentacleRenderObject to mirror
        /// the sprite.
        /// </summary>
        public void AddTentacle(int type = -1, float x = 0, float y = 0, float rotation = Single.NaN, float scale = Single.NaN)
        {
            var element = new TentacleRenderObject(_parent) { X = x, Y = y };
            element.layerOffset = 0.0000001f;

            // The default type of -1, and any value above 7, falls into the same branch as 0 and
            // plays CLAP.
            switch (type)
            {
                case 0:
                default:
                    element.useSpriteSheet(SpriteSheet.getSpriteSheet("doodads/TentaclesXML", "CLAP"));
                    break;

                case 1:
                    element.useSpriteSheet(SpriteSheet.getSpriteSheet("doodads/TentaclesXML", "CLAPPAUSE"));
                    break;

                case 2:
                    element.useSpriteSheet(SpriteSheet.getSpriteSheet("doodads/TentaclesXML", "SLOWWAVE"));
                    break;

                case 3:
                    element.useSpriteSheet(SpriteSheet.getSpriteSheet("doodads/TentaclesXML", "FASTWAVE"));
                    break;

                case 4:
                    element.useSpriteSheet(SpriteSheet.getSpriteSheet("doodads/TentaclesXML", "FLICK"));
                    break;

                case 5:
                    element.useSpriteSheet(SpriteSheet.getSpriteSheet("doodads/TentaclesXML", "QUICKFLICK"));
                    break;

                case 6:
                    element.useSpriteSheet(SpriteSheet.getSpriteSheet("doodads/TentaclesXML", "UNCURL"));
                    break;

                case 7:
                    element.useSpriteSheet(SpriteSheet.getSpriteSheet("doodads/TentaclesXML", "CURLDOWN"));
                    break;
            }

            // Fixed pivot in sprite pixels, used for rotation and placement.
            element.origin = new Vector2(46, 63);
            element.scale = float.IsNaN(scale) ? Vector2.One : new Vector2(scale, 1);
            element.rotation = float.IsNaN(rotation) ? (float)(Utils.random.NextDouble() * Math.PI * 2) : rotation;
            // Next(0, n) starts on a frame from 0 to n-1, so tentacles added together do not
            // animate in step.
            element.overrideFrame(FP.random.Next(0, element.getAnimationFrames()));

            _tentacles.Add(element);
        }

        public void Render()
        {
            _primaryElement.render();
            _colorElement.render();

            foreach (RenderObject tentacle in _tentacles)
                tentacle.render();
        }
    }
}
