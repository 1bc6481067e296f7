/*
 * Builds SpriteSheet descriptors in three ways: by looking up a named entry in a loaded sheet
 * collection, by picking a random entry from that collection, or by wrapping a single texture as a
 * one-frame sheet. Each call returns a new object that holds the sheet data along with the path
 * and key it came from.
 */
using System;
using System.Linq;
using DaldeRio.engineCore.render;
using DaldeRio.engineCore.utils;
using dataClasses.spriteSheetData;

namespace DaldeRio.engineCore.objects
{
    public class SpriteSheet
    {
        public SpriteSheetData data;
        public string Path;
        public string Key;

        public static SpriteSheet getSpriteSheet(string path, string key, AssetLoader.ContentType contentType = AssetLoader.ContentType.Default)
        {
            // A missing path or key gives null. An unknown key, though, still gives a SpriteSheet
            // whose data stays null, so callers have to check both.
            if (path == null || key == null)
            {
                return null;
            }

            SpriteSheet spriteSheet = new SpriteSheet();
            SpriteSheetHolder holder = AssetLoader.Load<SpriteSheetHolder>(path, contentType);
            if (holder != null && holder.spriteSheets.ContainsKey(key))
            {
                spriteSheet.data = holder.spriteSheets[key];
            }

            spriteSheet.Path = path;
            spriteSheet.Key = key;
            return spriteSheet;
        }

        public static SpriteSheet randomSpriteSheet(string path, AssetLoader.ContentType contentType=AssetLoader.ContentType.Default)
        {
            SpriteSheetHolder holder = AssetLoader.Load<SpriteSheetHolder>(path, contentType);

            Random rand = new Random();
            // A new Random is created on every call and is seeded from the clock, so calls made
            // close together can pick the same entry.
            int index = rand.Next(holder.spriteSheets.Count);

            return getSpriteSheet(path, holder.spriteSheets.ElementAt(index).Key, contentType);
        }

        public static SpriteSheet stillImage(string path, AssetLoader.ContentType contentType=AssetLoader.ContentType.Default)
        {
            Microsoft.Xna.Framework.Graphics.Texture2D texture = AssetLoader.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(path, contentType);

            SpriteSheet spriteSheet = new SpriteSheet();
            SpriteSheetAnimationData animationData = new SpriteSheetAnimationData();

            spriteSheet.data = new SpriteSheetData();
            spriteSheet.data.graphicPath = path;
            spriteSheet.data.animationEndAction = "hold";
            spriteSheet.data.animation = new SpriteSheetAnimationData[1];
            spriteSheet.data.animation[0] = animationData;
            // The texture is loaded only to read its size. The single frame covers the whole
            // image, starting at its top-left corner with no offset.
            animationData.x = animationData.y = animationData.xOffset = animationData.yOffset = 0;
            animationData.width = texture.Width;
            animationData.height = texture.Height;
            animationData.frameHold = 1;

            texture = null;

            return spriteSheet;
        }
    }
}
