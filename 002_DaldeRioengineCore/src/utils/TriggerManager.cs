/*
 * Holds one shared, static map from scene entities to arrays of node names, filled by addTrigger
 * and emptied by clearDictionary. Adding an entity that is already present replaces its node list
 * rather than merging. callTrigger triggers the TriggerableEntities of the entity's world that are
 * named by its nodes; it returns without effect for an entity that was never added.
 */
using System.Collections.Generic;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;

namespace DaldeRio.engineCore.utils
{
    public class TriggerManager
    {
        static Dictionary<Entity, string[]> _triggerDictionary = new Dictionary<Entity, string[]>();

        public static void clearDictionary()
        {
            _triggerDictionary.Clear();
        }

        public static void addTrigger(Entity triggerObj,List<string> triggerNodes)
        {
            if (_triggerDictionary.ContainsKey(triggerObj))
            {
                // ToArray copies the list, so later changes to the caller's list do not reach the
                // stored nodes.
                _triggerDictionary[triggerObj] = triggerNodes.ToArray();
            }
            else
            {
                _triggerDictionary.Add(triggerObj, triggerNodes.ToArray());
            }
        }

       
        public static void addTrigger(Entity triggerObj, string[] triggerNodes)
        {
            if (_triggerDictionary.ContainsKey(triggerObj))
            {
                // The caller's array itself is stored, so later edits to that array show through.
                _triggerDictionary[triggerObj] = triggerNodes;
            }
            else
            {
                _triggerDictionary.Add(triggerObj, triggerNodes);
            }
        }

        public static void callTrigger(Entity triggerObj)
        {
            if (!_triggerDictionary.ContainsKey(triggerObj))
            {
                return;
            }

            string[] triggerNodes = _triggerDictionary[triggerObj];

            // Each triggerable entity of the trigger's world whose name is one of its nodes is
            // triggered, with the trigger as its parameter.
            List<Entity> targets = new List<Entity>();
            foreach (List<Entity> typed in triggerObj.world.entities.Values)
            {
                foreach (Entity e in typed)
                {
                    if (e is TriggerableEntity && System.Array.IndexOf(triggerNodes, e.name) >= 0)
                    {
                        targets.Add(e);
                    }
                }
            }
            foreach (TriggerableEntity t in targets)
            {
                t.triggered(triggerObj);
            }
        }
    }
}
