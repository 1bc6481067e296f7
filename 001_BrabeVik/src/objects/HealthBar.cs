/*
 * A HUD entity that shows three health icons side by side, each switched every update between a
 * full and an empty sprite according to PlayerStatus.HP. The icons are render objects owned by
 * this entity and are drawn after its own render.
 */
#region

using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;

#endregion

namespace BrabeVik.objects
{
   public class HealthBar : Entity
    {
        private const string _healthPath = "ui/hud/healthXML";
        private const string _healthFullKey = "HEALTH_FULL";
        private const string _healthEmptyKey = "HEALTH_EMPTY";

        private RenderObject[] _healthUnits;

       public HealthBar()
       {
           _healthUnits = new RenderObject[3];

           for (var i = 0; i < 3; i++)
           {
               _healthUnits[i] = new RenderObject(this);
               _healthUnits[i].useSpriteSheet(SpriteSheet.getSpriteSheet(_healthPath, _healthFullKey,
                                                                         AssetLoader.ContentType.Default));
                // Each icon is offset by its index times its own width: icon 0 at 0, icon 1 one
                // width to the right, and so on.
                _healthUnits[i].X = i * _healthUnits[i].renderRect.Width;

           }
       }

        public override void update()
        {
            base.update();
            // check health
            for (var i = 0; i < 3; i++)
            {
                // Icon i is full while HP exceeds i, so HP 2 fills icons 0 and 1 and empties icon
                // 2; HP 3 or more fills all three, and 0 or less empties all three.
                if (PlayerStatus.HP > i)
                {
                    _healthUnits[i].useSpriteSheet(SpriteSheet.getSpriteSheet(_healthPath, _healthFullKey,
                                                                              AssetLoader.ContentType.Default));
                }
                else
                {
                    _healthUnits[i].useSpriteSheet(SpriteSheet.getSpriteSheet(_healthPath, _healthEmptyKey,
                                                                              AssetLoader.ContentType.Default));
                }
            }

        }

        public override void render()
        {
            base.render();

            foreach (var unit in _healthUnits)
            {
                unit.render();
            }

        }


    }
}
