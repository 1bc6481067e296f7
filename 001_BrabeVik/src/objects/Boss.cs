/*
 * A Wave for the given level, built with 0 and null as its other base arguments and with useTime
 * switched off.
 */
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore;
using BrabeVik.ai;
using BrabeVik.effects;
using BrabeVik.objects.bosses;
using BrabeVik.ui.elements;

namespace BrabeVik.objects 
{
    class Boss : Wave
    {
        public Boss(Level level):base(level, 0, null)
        {
            useTime = false;
        }
    }
}
