/*
 * Pairs the background and foreground tint colors with the LightData array for each layer.
 */
using Microsoft.Xna.Framework;
using dataClasses.levelStructure;
namespace dataClasses.editor
{
    public class LightOutput
    {
        public Color backgroundColor;
        public Color foregroundColor;
        public LightData[] backgroundLights;
        public LightData[] foregroundLights;
    }
}
