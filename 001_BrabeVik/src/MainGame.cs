using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.utils;

namespace BrabeVik
{
    /// <summary>
    /// The program's Game: creates the graphics device manager and the sprite batches, hands them
    /// to GameData, and runs the Engine from its Initialize, LoadContent, Update and Draw.
    /// </summary>
    public class MainGame : Game
    {
        public static MainGame instance;

        /// <summary>
        /// A second sprite batch on the same device: bosses draw with their flash effect through it
        /// while GameData.SPRITEBATCH is between Begin and End.
        /// </summary>
        public static SpriteBatch BossSpriteBatch;

        private Engine engine;

        public MainGame()
        {
            instance = this;
            GameData.GRAPHICSMANAGER = new GraphicsDeviceManager(this);
            // Set before the Engine is made: the asset loader copies it into its content managers.
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            GameData.GRAPHICSDEVICE = GraphicsDevice;
            GameData.SPRITEBATCH = new SpriteBatch(GraphicsDevice);
            BossSpriteBatch = new SpriteBatch(GraphicsDevice);

            engine = new Engine(this);
            engine.initialize();
            AssetLoader.Initialize();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            engine.loadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            engine.update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            engine.draw();
            base.Draw(gameTime);
        }
    }
}
