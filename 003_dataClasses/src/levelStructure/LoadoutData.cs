/*
 * Enemy loadout settings as plain public fields with no logic. LoadoutData holds one TypeData for
 * each named kind, and each TypeData splits its LoadoutInfo entries into three tier arrays.
 * Separate GraphicData entries describe sprite sizes and tentacle layouts.
 */
using System;

namespace dataClasses.levelStructure
{
    public class LoadoutData
    {
        public TypeData StraightDown;
        public TypeData Sine;
        public TypeData Bomber;
        public TypeData Kamikaze;
        public TypeData Node;
        public TypeData SpaceInvader;
        public TypeData Carrier;
        public TypeData Bomb;
        public TypeData Splitter;
        public TypeData EscapePod;
        public TypeData Graphic;
        public TypeData Bonus;
        /// <summary>
        /// Unlike the per-kind fields above, graphics are kept as one flat array.
        /// </summary>
        public GraphicData[] GraphicLoadouts;
    }
    public class TypeData
    {
        public LoadoutInfo[] Tier_0;
        public LoadoutInfo[] Tier_1;
        public LoadoutInfo[] Tier_2;
    }
    
    public class LoadoutInfo
    {
        public int Health;
        /// <summary>
        /// These three are doubles while AngleChange is a float, so assigning their results to a
        /// float needs an explicit cast.
        /// </summary>
        public double Velocity;
        public double MaxVelocity;
        public double Acceleration;
        public float AngleChange;
        public string GraphicConfiguration;
    }
    
    public class GraphicData
    {
        public string ID;
        public string SpritesheetPath;
        public string OverlayKey;
        public string ColorKey;
        public int Width;
        public int Height;
        /// <summary>
        /// Each entry gives a type number, an integer X/Y offset, a rotation and a scale.
        /// </summary>
        public TentacleData[] TentacleConfiguration;
    }
    public class TentacleData
    {
        public int Type;
        public int X;
        public int Y;
        public float Rotation;
        public float Scale;
    }
}
