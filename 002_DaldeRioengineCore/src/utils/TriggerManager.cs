/*
 * Holds one shared, static map from scene entities to arrays of node names, filled by addTrigger
 * and emptied by clearDictionary. Adding an entity that is already present replaces its node list
 * rather than merging. callTrigger returns without effect for an entity that was never added.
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
        }
    }
}
