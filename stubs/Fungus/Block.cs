// Stand-in for the maker's customised Fungus Block: a block's commands are scene content, so a stand-in block runs the actions added to it, in order, then ends and calls its onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Block : MonoBehaviour, IVarBlock
    {
        [SerializeField] protected string blockName = "New Block";

        private List<Action<Block>> actions = new List<Action<Block>>();
        private bool executing;
        private bool stopRequested;

        public virtual string BlockName
        {
            get { return blockName; }
            set { blockName = value; }
        }

        public virtual bool IsExecuting()
        {
            return executing;
        }

        public virtual Flowchart GetFlowchart()
        {
            return GetComponent<Flowchart>();
        }

        // Runs the block now, to its end, before returning (scripts read its result right after).
        public void ExecuteImmediately()
        {
            Run(0, null);
        }

        public void Stop()
        {
            if (executing)
            {
                stopRequested = true;
            }
        }

        // The stand-in's own: what the block does when it runs, in place of its commands.
        public void AddAction(Action action)
        {
            if (action != null)
            {
                actions.Add(block => action());
            }
        }

        public void AddAction(Action<Block> action)
        {
            if (action != null)
            {
                actions.Add(action);
            }
        }

        public void ClearActions()
        {
            actions.Clear();
        }

        // An Instantiate clone runs the same actions.
        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            Block block = source as Block;
            if (block != null)
            {
                actions = new List<Action<Block>>(block.actions);
            }
        }

        // Starts at action commandIndex; false when the block is already executing. An action that throws
        // is logged and ends the block without onComplete, as a failing command would.
        internal bool Run(int commandIndex, Action onComplete)
        {
            if (executing)
            {
                Debug.LogWarning("Block " + blockName + " is already executing");
                return false;
            }
            executing = true;
            stopRequested = false;
            bool failed = false;
            List<Action<Block>> snapshot = new List<Action<Block>>(actions);
            try
            {
                for (int i = Math.Max(0, commandIndex); i < snapshot.Count && !stopRequested; i++)
                {
                    try
                    {
                        snapshot[i](this);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        failed = true;
                        break;
                    }
                }
            }
            finally
            {
                executing = false;
            }
            bool stopped = stopRequested;
            stopRequested = false;
            if (!failed && !stopped && onComplete != null)
            {
                onComplete();
            }
            return true;
        }
    }
}
