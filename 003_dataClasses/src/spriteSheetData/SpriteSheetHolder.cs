/*
 * Maps string keys to sprite sheets, each an image path, an end action and an array of frame
 * rectangles.
 */
using System.Collections.Generic;
namespace dataClasses.spriteSheetData
{
    public class SpriteSheetHolder
    {
        /// <summary>
        /// The default Dictionary string comparer is ordinal, so key lookups are case-sensitive.
        /// </summary>
        public Dictionary<string, SpriteSheetData> spriteSheets;
    }
    
    public class SpriteSheetData
    {
        public string graphicPath;
        public string animationEndAction;
        public SpriteSheetAnimationData[] animation;
    }
    
    public class SpriteSheetAnimationData
    {
        public int frameHold;
        public int x;
        public int y;
        public int width;
        public int height;
        public int xOffset;
        public int yOffset;
    }
}
