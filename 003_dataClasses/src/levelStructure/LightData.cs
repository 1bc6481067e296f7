/*
 * One light's position, scale, tint, rotation and source path, held as public fields.
 */
using Microsoft.Xna.Framework;
namespace dataClasses.levelStructure
{
    public class LightData
    {
        public Vector2 position;
        public Vector2 scale;
        public Color color;
        public float rotation;
        public string sourcePath;
    }
}
