/*
 * Holds the game's SpriteFonts as static fields and fills them from named content assets through
 * AssetLoader. Load must run after content loading is possible and before any of these fields is
 * read, because until then each field is null. All members are static, so the empty constructor
 * creates nothing that is needed.
 */
using Microsoft.Xna.Framework.Graphics;

namespace DaldeRio.engineCore.utils
{
    public class FontManager
    {
        public static SpriteFont DEFAULT_FONT;

        public static SpriteFont TIMER_FONT;

        public static SpriteFont INFOLABEL_FONT;

        public static SpriteFont INFOTITLE_FONT;

        public static SpriteFont INFO_FONT;

        public static SpriteFont ACHIEVEMENT_FONT;

        public static SpriteFont ASCORE_FONT;

        public static SpriteFont APTS_FONT;

        public static SpriteFont ATITLE_FONT;

        public static SpriteFont EDITOR_FONT;

        public FontManager()
        {

        }

        public static void Load()
        {
            // Every font comes from the Default content type. Asset names are either at the root
            // or under the fonts folder.
            DEFAULT_FONT = AssetLoader.Load<SpriteFont>("textOverlay", AssetLoader.ContentType.Default);
            TIMER_FONT = AssetLoader.Load<SpriteFont>("timerFont", AssetLoader.ContentType.Default);
            INFOLABEL_FONT = AssetLoader.Load<SpriteFont>("fonts/a_infoLabel", AssetLoader.ContentType.Default);
            INFOTITLE_FONT = AssetLoader.Load<SpriteFont>("fonts/a_infoTitle", AssetLoader.ContentType.Default);
            INFO_FONT = AssetLoader.Load<SpriteFont>("fonts/a_info", AssetLoader.ContentType.Default);
            ACHIEVEMENT_FONT = AssetLoader.Load<SpriteFont>("achievementsOverlay", AssetLoader.ContentType.Default);
            ASCORE_FONT = AssetLoader.Load<SpriteFont>("fonts/a_score", AssetLoader.ContentType.Default);
            APTS_FONT = AssetLoader.Load<SpriteFont>("fonts/a_pts", AssetLoader.ContentType.Default);
            ATITLE_FONT = AssetLoader.Load<SpriteFont>("fonts/a_title", AssetLoader.ContentType.Default);
        }
    }
}
