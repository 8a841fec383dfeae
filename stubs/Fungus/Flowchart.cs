// Stand-in for the maker's customised Fungus Flowchart: a named scene object holding blocks (Block components on the same GameObject) and private variables.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour, IVarGetter
    {
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        // An Instantiate clone holds the same variables.
        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            Flowchart flowchart = source as Flowchart;
            if (flowchart != null)
            {
                foreach (KeyValuePair<string, object> pair in flowchart.variables)
                {
                    variables[pair.Key] = pair.Value;
                }
            }
        }

        // The flowchart with this GameObject name among the active, enabled flowcharts of the loaded scenes.
        public static Flowchart GetFlowchart(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (Flowchart flowchart in FindObjectsOfType<Flowchart>(true))
            {
                if (flowchart.isActiveAndEnabled && flowchart.name == name)
                {
                    return flowchart;
                }
            }
            return null;
        }

        // Stops every executing block of every loaded flowchart.
        public static void StopAllBlocks()
        {
            foreach (Flowchart flowchart in FindObjectsOfType<Flowchart>(true))
            {
                foreach (Block block in flowchart.GetComponents<Block>())
                {
                    block.Stop();
                }
            }
        }

        public Block FindBlock(string blockName)
        {
            foreach (Block block in GetComponents<Block>())
            {
                if (block.BlockName == blockName)
                {
                    return block;
                }
            }
            return null;
        }

        public bool ExecuteBlock(string blockName)
        {
            Block block = FindBlock(blockName);
            if (block == null)
            {
                Debug.LogError("Block " + blockName + " does not exist in flowchart " + name);
                return false;
            }
            return ExecuteBlock(block);
        }

        public bool ExecuteBlock(Block block, int commandIndex = 0, Action onComplete = null)
        {
            if (block == null)
            {
                Debug.LogError("Block must not be null");
                return false;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Flowchart " + name + " is not active; block " + block.BlockName + " not executed");
                return false;
            }
            return block.Run(commandIndex, onComplete);
        }

        public bool HasVar(string key)
        {
            return key != null && variables.ContainsKey(key);
        }

        public dynamic GetVar(string key)
        {
            object variable;
            if (key != null && variables.TryGetValue(key, out variable))
            {
                return variable;
            }
            return null;
        }

        // Blocks that scripts call as functions; the stand-in treats every block as callable.
        public IVarBlock FindVarBlock(string name)
        {
            return FindBlock(name);
        }

        // The stand-in's own: adds a block (a Block component on this GameObject) for a host or test to fill with actions.
        public Block AddBlock(string blockName)
        {
            Block block = gameObject.AddComponent<Block>();
            block.BlockName = blockName;
            return block;
        }

        // The stand-in's own: puts a private variable (the game's IVariable object) on this flowchart; null removes it.
        public void SetVar(string key, object variable)
        {
            if (variable == null)
            {
                variables.Remove(key);
            }
            else
            {
                variables[key] = variable;
            }
        }
    }
}
