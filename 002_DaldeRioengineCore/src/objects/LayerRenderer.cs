/*
 * An entity whose update does nothing and whose render calls a callback, so arbitrary drawing runs
 * at a chosen layer.
 */
using DaldeRio.engineCore.mask;

namespace DaldeRio.engineCore.objects
{
    public class LayerRenderer : Entity
    {
        public delegate void renderCallback();
        protected renderCallback callback;

        public LayerRenderer(renderCallback _callback, int _layer) 
        {
            callback = _callback;
            layer = _layer;
            active = true;
        }

        public override void update()
        {
            
        }


        public override void render()
        {
            callback.DynamicInvoke();
        }
    }
}
