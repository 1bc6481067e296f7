/*
 * Plain data records: AchievementData holds an array of AchievementInfo entries, each with a name,
 * type, description, point value, secret flag and string parameters.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using DaldeRio.engineCore.objects;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DaldeRio.engineCore.achievements
{
    internal class AchievementData
    {
        public AchievementInfo[] Achievements;
    }

    public class AchievementInfo
    {
        public string Name;
        public string Type;
        public string Description;
        public uint PointValue;
        public bool Secret;
        public string[] Parameters;
    }
}
