/*
 * Composites 2D lights onto a rendered scene in two passes. The first pass of draw sums every
 * light texture additively into lightTransfer, a render target shrunk by lightReduction: 1280x720
 * becomes 320x180 at the default of 4, or 256x144 at 5 on Xbox. The second pass draws the source
 * scene into the destination target through the SimpleLight shader, which receives that light map
 * and an ambient color. One instance is kept in a static field and getInstance creates it on
 * demand. init must run before draw, because the textures, the light target and the shader
 * parameters are only loaded there.
 */
using dataClasses.levelStructure;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.utils;
using System;
using System.Collections.Generic;

namespace DaldeRio.engineCore{
    public class LightRenderer{
        /// <summary>
        /// Divisor for the light map size and for every light's position and scale. It sizes the
        /// target in init and is read again on each draw, so a change made after init leaves
        /// positions out of step with the target size.
        /// </summary>
        public static float lightReduction = 4f;
        public static float moveAngle = 0;
        public static float blurAmount = 0;
        protected static LightRenderer instance = null;
        private RenderTarget2D lightTransfer;
        private GraphicsDevice graphicsDevice;
        private PresentationParameters pp;
        private SpriteBatch spriteBatch;
        private VCam camera;
        /// <summary>
        /// Rotation centre for each light; draw overwrites it with half the size of whichever
        /// texture it is drawing.
        /// </summary>
        private Vector2 origin = new Vector2(64, 64);
        private Texture2D lightCircle;
        private Texture2D lightSquare_hard;
        private Texture2D lightSquare_semi;
        private Texture2D lightSquare_soft;
        private Texture2D lightSquare_ray;
        private Texture2D lightSiren;
        private Texture2D lightTaperA;
        private Texture2D lightTaperB;
        private Effect lightShader;
        /// <summary>
        /// Additive blending makes overlapping lights add their colors together.
        /// </summary>
        private BlendState lightBlend = BlendState.Additive;
        private SamplerState lightCopyState = SamplerState.AnisotropicClamp;
        private SamplerState lightShaderState = SamplerState.AnisotropicClamp;
        private List<LightData> currentLights;
        private Color currentAmbient;
        private RenderTarget2D currentrenderTarget;

        /// <summary>
        /// Lazy singleton: the constructor stores itself in instance, so the result of the new
        /// expression needs no assignment.
        /// </summary>
        public static LightRenderer getInstance(){
            if (instance == null){
                new LightRenderer();
            }
            return instance;
        }

        public LightRenderer(){
            // A second construction throws, so nothing but getInstance should create the renderer.
            if (instance != null){
                throw new Exception("LightRenderer already instantiated. Call getInstance");
            }
            instance = this;

            // Checked at construction, before init sizes the target, so on Xbox the light map is
            // built at one fifth of the buffer size.
            if (GameData.XBOX)
            {
                lightReduction = 5;
            }
        }



        public void init(GraphicsDevice _graphicsDevice, SpriteBatch _spriteBatch){
            graphicsDevice = _graphicsDevice;
            spriteBatch = _spriteBatch;
            pp = graphicsDevice.PresentationParameters;

            // Truncating division: 1280/4 = 320 and 720/4 = 180; with a divisor of 5 the results
            // are 256 and 144.
            int targetWidth = (int)(GameData.bufferWidth / lightReduction);
            int targetHeight = (int)(GameData.bufferHeight / lightReduction);

            lightCircle = AssetLoader.Load<Texture2D>("fx/lightCast_circle", AssetLoader.ContentType.Default);
            lightSquare_hard = AssetLoader.Load<Texture2D>("fx/lightCast_square_Harsh", AssetLoader.ContentType.Default);
            lightSquare_semi = AssetLoader.Load<Texture2D>("fx/lightCast_square_semiHarsh", AssetLoader.ContentType.Default);
            lightSquare_soft = AssetLoader.Load<Texture2D>("fx/lightCast_square_Soft", AssetLoader.ContentType.Default);
            lightSquare_ray = AssetLoader.Load<Texture2D>("fx/lightCast_ray_Soft", AssetLoader.ContentType.Default);
            lightSiren = AssetLoader.Load<Texture2D>("fx/lightCast_wallSiren", AssetLoader.ContentType.Default);
            lightTaperA = AssetLoader.Load<Texture2D>("fx/lightCast_ray_Soft_largeTaper", AssetLoader.ContentType.Default);
            lightTaperB = AssetLoader.Load<Texture2D>("fx/lightCast_ray_Soft_smallTaper", AssetLoader.ContentType.Default);
  
            // Uses the back buffer's format and multisample count; the contents need not be
            // preserved because draw clears the target before each use.
            lightTransfer = new RenderTarget2D(graphicsDevice, targetWidth, targetHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);

            lightShader = AssetLoader.Load<Effect>("shader/SimpleLight", AssetLoader.ContentType.Default);
            // Parameters are fetched once here so that draw can set them without looking them up
            // by name each frame.
            lightShaderTechnique = lightShader.Techniques["lightPass"];
            lightShader_BloomIntensity = lightShader.Parameters["bloomIntensity"];
            lightShader_AmbientColor = lightShader.Parameters["ambientColor"];
            lightShader_ColorMap = lightShader.Parameters["ColorMap"];
            lightShader_ShadingMap = lightShader.Parameters["ShadingMap"];
        }

        private EffectTechnique lightShaderTechnique;
        private EffectParameter lightShader_BloomIntensity;
        private EffectParameter lightShader_AmbientColor;
        private EffectParameter lightShader_ColorMap;
        private EffectParameter lightShader_ShadingMap;
    #region drawing

        /// <summary>
        /// renderTarget receives the lit result and source is the unlit scene. With relative set,
        /// each light's world position is shifted by GameData.virtualCam, which must then be set;
        /// with it cleared, positions are taken as screen coordinates.
        /// </summary>
        public void draw(RenderTarget2D renderTarget, RenderTarget2D source, List<LightData> lights, Color ambientLight, bool relative = true)
        {
            Vector2 position = new Vector2();
            Vector2 scale = new Vector2();
            currentrenderTarget = renderTarget;
            currentLights = lights;
            currentAmbient = ambientLight;

            // render lights                    
            graphicsDevice.SetRenderTarget(lightTransfer);
            // Starting from opaque black means that, under additive blending, each texel ends up
            // holding only the sum of the lights drawn over it.
            graphicsDevice.Clear(new Color(0, 0, 0, 255));
            // Texture sort mode groups draws by texture; reordering changes nothing because
            // additive blending is order-independent.
            spriteBatch.Begin(SpriteSortMode.Texture, lightBlend, lightCopyState, null, null);

            // A null list draws no lights, but the cleared light map still reaches the shader
            // pass.
            if (lights == null)
            {
                lights = new List<LightData>();
            }

            foreach (LightData light in lights)
            {
                if (light == null){
                    continue;
                }
                // Example: a light at world (900, 400) with the camera at (500, 100) lands at
                // screen (400, 300), which becomes (100, 75) in the quarter-size map.
                if (relative){
                    position.X = light.position.X - GameData.virtualCam.X;
                    position.Y = light.position.Y - GameData.virtualCam.Y;
                }else{
                    position.X = light.position.X;
                    position.Y = light.position.Y;
                }
                position.X = position.X / lightReduction;
                position.Y = position.Y / lightReduction;
                // Scale shrinks by the same factor so that each light keeps its on-screen size in
                // the reduced target.
                scale.X = light.scale.X / lightReduction;
                scale.Y = light.scale.Y / lightReduction;

                Texture2D texture;
                // The eight built-in paths reuse the textures loaded in init. Any other path is
                // loaded through AssetLoader on every draw, and a null or empty path, or a load
                // that returns null, falls back to the circle.
                switch (light.sourcePath)
                {
                    case "fx/lightCast_circle":
                        texture = lightCircle;
                        break;
                    case "fx/lightCast_square_Harsh":
                        texture = lightSquare_hard;
                        break;
                    case "fx/lightCast_square_semiHarsh":
                        texture = lightSquare_semi;
                        break;
                    case "fx/lightCast_square_Soft":
                        texture = lightSquare_soft;
                        break;
                    case "fx/lightCast_ray_Soft":
                        texture = lightSquare_ray;
                        break;
                    case "fx/lightCast_wallSiren":
                        texture = lightSiren;
                        break;
                    case "fx/lightCast_ray_Soft_largeTaper":
                        texture = lightTaperA;
                        break;
                    case "fx/lightCast_ray_Soft_smallTaper":
                        texture = lightTaperB;
                        break;
                    default:
                        texture = null;
                        if (light.sourcePath != null && light.sourcePath != "")
                        {
                            texture = AssetLoader.Load<Texture2D>(light.sourcePath, AssetLoader.ContentType.Default);
                        }
                        if (texture == null)
                        {
                            texture = lightCircle;
                        }
                        break;
                }

                // Integer halves of the texture size, so each light is placed and rotated around
                // its centre.
                origin.X = texture.Width / 2;
                origin.Y = texture.Height / 2;
                spriteBatch.Draw(texture, position, null, light.color, light.rotation, origin, scale, SpriteEffects.None, 0);
            }

            spriteBatch.End();

            // Switching away from lightTransfer ends rendering into it, so it can be bound as
            // ShadingMap below.
            graphicsDevice.SetRenderTarget(renderTarget);

            // Setup our lighting parameters
            lightShader.CurrentTechnique = lightShader.Techniques["lightPass"];
            lightShader_BloomIntensity.SetValue(0f);
            // The ambient color is passed to the shader as a vector with components from 0 to 1.
            lightShader_AmbientColor.SetValue(ambientLight.ToVector4());
            lightShader_ColorMap.SetValue(source);
            lightShader_ShadingMap.SetValue(lightTransfer);

            lightShader.CurrentTechnique.Passes[0].Apply();

            // Point sampling and a destination equal to renderTarget.Bounds draw the source once
            // across the whole target, and the shader combines it with the light map.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, lightShader);
            spriteBatch.Draw(source, renderTarget.Bounds, Color.White);
            spriteBatch.End();

        }
    #endregion
        public void update(){
        }
    }
}
