/*
 * Static helpers shared across the engine: angle conversion and stepping, rounding, word wrapping
 * and truncation against a SpriteFont, parsing of typed values from strings, array search, and
 * creation of solid-colour textures. Several members read or change the global FP state, such as
 * the camera position and whether the world is active.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.effects;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace DaldeRio.engineCore.utils
{
    public class Utils
    {
        public static T Cast<T>(object input)
        {
            // A plain cast. It throws InvalidCastException when the types do not match.
            return (T)input;
        }

        public const double PI = 3.14159265359;
        public const float DEG = -57.29578f;
        /// <summary>
        /// Negative pi/180, so getXY flips the sign of the angle.
        /// </summary>
        public const float RAD = -0.017453292f;
        public static Random random = new Random();
        public static Quake quake = new Quake();
        public static Flash flash = new Flash();

        public static float pan(float centerX)
        {
            // Maps an X position relative to the camera into the range -1 to 1. An offset of 0
            // gives -1, 640 gives 0, and 1280 gives 1.
            return (centerX - FP.camera.X) / GameData.bufferWidth * 2 - 1;
        }

        public static void pause()
        {
            FP.world.active = false;
        }

        public static void unpause()
        {
            FP.world.active = true;
        }

        // angle measurements and conversion.	
        public static float getAngle(Vector2 point1, Vector2 point2)
        {
            // Atan2 of the Y then X difference, converted to degrees in the range -180 to 180.
            return radiansToDegrees((float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X));
        }

        private static Vector2 _point = new Vector2();
        public static Vector2 getXY(float degrees, float distance)
        {
            // With the negative RAD, 90 degrees becomes -pi/2, which gives X 0 and Y -distance.
            float radian = degrees * RAD;
            _point.X = (float)Math.Cos(radian) * distance;
            _point.Y = (float)Math.Sin(radian) * distance;
            return new Vector2(_point.X, _point.Y);
        }

        public static float radiansToDegrees(float radians)
        {
            return MathHelper.ToDegrees(radians);
        }

        public static float degreesToRadians(float degrees)
        {
            return MathHelper.ToRadians(degrees);
        }

        // rounding	
        public static float roundToNearestN(int n, float input)
        {
            input /= n;
            // Adding 0.5 then casting rounds half up for positive values. With n 10, 27 becomes
            // 2.7, then 3.2, then 3, then 30. The cast truncates toward zero, so -27 becomes -20.
            int rounded = (int)(input + .5f);
            rounded *= n;
            return rounded;
        }

        // points	
        public static string encodePoint(Vector2 newPt)
        {
            return "Point_" + newPt.X + "," + newPt.Y;
        }

        public static void RenderTargerFill(ref RenderTarget2D target, Color color)
        {
            int PixelCount = target.Width * target.Height;
            Color[] ColorData = new Color[PixelCount];
            for (int i = -1; ++i < PixelCount;)
                ColorData[i] = color;
            target.SetData(ColorData);
        }

        public static T NumToEnum<T>(uint number)
        {
            return (T)Enum.ToObject(typeof(T), number);
        }

        public static string ParseText(string text, SpriteFont font, int maxWidth, int maxLines = 2)
        {
            string line = string.Empty;
            string returnString = string.Empty;
            string[] wordArray = text.Split(' ');
            int currentLine = 1;
            foreach (string wordIter in wordArray)
            {
                // Greedy wrap on the measured width. A word that does not fit commits the current
                // line with a newline and starts a new one.
                if (font.MeasureString(line + wordIter).X > maxWidth)
                {
                    returnString = returnString + line + '\n';
                    line = string.Empty;
                    currentLine++;
                    // Once maxLines is exceeded, the remaining words are dropped and the result
                    // ends with a newline. If the very first word is too wide, an empty line is
                    // committed first.
                    if (currentLine > maxLines)
                    {
                        break;
                    }
                }
                // Each kept word carries a trailing space.
                line = line + wordIter + ' ';
            }
            return returnString + line;
        }

        public static string TruncateLine(string text, string fontpath, int maxWidth)
        {
            /*truncate*/
            SpriteFont font = AssetLoader.Load<SpriteFont>(fontpath, AssetLoader.ContentType.Default);
            string line = string.Empty;
            string[] wordArray = text.Split(' ');
            foreach (string wordIter in wordArray)
            {
                if (font.MeasureString(line + wordIter).X > maxWidth)
                {
                    // Returns the words that fit, each with a trailing space, followed by "...".
                    // If every word fits, the original text is returned unchanged.
                    return line + "...";/*can only truncate one line*/
                }
                line = line + wordIter + ' ';
            }
            return text;
        }

        public static double adjustAngleToTargetByAmount(double currentAngle, double targetAngle, double moveableAmount)
        {
            /*adjust rotation to target rotation by given amount*/
            /*current angle, target angle, and amount to adjust at a time*/
            double adjustedRot = currentAngle;
            // Angles are in radians in the range -PI to PI. The difference is wrapped into that
            // range so each step goes the shorter way around. For example, current 3.0 and target
            // -3.0 give -6.0, which wraps to about 0.283.
            double difference = targetAngle - adjustedRot;
            if (difference >= PI)
            {
                difference = -(2 * PI - difference);
            }
            else
            {
                if (difference < -PI)
                {
                    difference = 2 * PI + difference;
                }
            }
            // Within one step the angle snaps exactly to the target. This avoids overshooting and
            // oscillating.
            if (Math.Abs(difference) <= moveableAmount)
            {
                adjustedRot = targetAngle;
            }
            else
            {
                if (difference > 0)
                {
                    adjustedRot += moveableAmount;
                }
                else
                {
                    adjustedRot -= moveableAmount;
                }
            }
            // Wraps the result past the seam. For example, 3.2 becomes 3.2 - 2*PI, about -3.083.
            if (adjustedRot > PI)
            {
                adjustedRot = -PI - (PI - adjustedRot);
            }
            else
            {
                if (adjustedRot < -PI)
                {
                    adjustedRot = PI - (-PI - adjustedRot);
                }
            }
            return adjustedRot;
        }
        public static object getVariable(string info)
        {
            //sets basetype from a built string&int
            string type = info.Split(':')[0];
            string val = info.Split(':')[1];
            return global::System.Convert.ChangeType(val, global::System.Type.GetType(type), CultureInfo.InvariantCulture);
        }
        public static int findArrayIndex<T>(T[] array, int startIndex, Predicate<T> match)
        {
            int length = array.Length;
            // A linear search from startIndex. It returns the first matching index, or -1 if
            // nothing matches.
            for (int i = startIndex; i < length; i++)
            {
                if (match(array[i]))
                {
                    return i;
                }
            }
            return -1;
        }
        public static int findArrayIndex<T>(T[] array, Predicate<T> match)
        {
            return findArrayIndex<T>(array, 0, match);
        }

        public static class ColorTexture
        {
            public static Texture2D Create(GraphicsDevice graphicsDevice)
            {
                return Create(graphicsDevice, 1, 1, Color.Black);
            }
            public static Texture2D Create(GraphicsDevice graphicsDevice, Color color)
            {
                return Create(graphicsDevice, 1, 1, color);
            }
            public static Texture2D Create(GraphicsDevice graphicsDevice, int width, int height, Color color)
            {
                // Returns null for a zero width, a zero height or a missing device.
                if ((width == 0) || (height == 0) || (graphicsDevice == null)) return null;
                var result = new Texture2D(graphicsDevice, width, height, false, SurfaceFormat.Color);
                Color[] data = new Color[width * height];
                for (int pixel = 0; pixel < data.Length; pixel++)
                {
                    // Rebuilding the colour from its RGB vector makes every pixel fully opaque,
                    // whatever alpha was passed in.
                    data[pixel] = new Color(color.ToVector3());
                }
                result.SetData(data);
                return result;
            }

        }
    }
}
