/*
 * Yield instructions for Unity coroutines that report completion through IsDone. ManualAsyncOpt is
 * finished by whoever sets IsDone to true, and may carry the loaded object in Asset; until then, a
 * coroutine yielding on it keeps waiting. AsyncOperationConcurrent groups Unity AsyncOperations
 * and other IOperationIsDone instances and counts as done only when every registered one is done,
 * so a single yield waits for all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO.Game
{
    public abstract class AsyncOpt : CustomYieldInstruction, IOperationIsDone
    {
        public abstract bool IsDone { get; set; }
    }

    public class ManualAsyncOpt : AsyncOpt
    {
        public override bool IsDone { get; set; }
        public Object Asset {
            get;
            set;
        }
        public override bool keepWaiting => !IsDone;
    }

    public class AsyncOperationConcurrent : CustomYieldInstruction, IOperationIsDone
    {
        /// <summary>
        /// Both dictionaries map each operation to itself and act as sets, so adding the same
        /// operation twice keeps one entry.
        /// </summary>
        private Dictionary<AsyncOperation, AsyncOperation> asyncOperationDict = new Dictionary<AsyncOperation, AsyncOperation>();
        private Dictionary<IOperationIsDone, IOperationIsDone> operationDict = new Dictionary<IOperationIsDone, IOperationIsDone>();

        /// <summary>
        /// Unity polls keepWaiting every frame while a coroutine yields on this, so IsDone rescans
        /// all registered operations each frame.
        /// </summary>
        public override bool keepWaiting => !IsDone;

        public bool IsDone
        {
            get
            {
                foreach (var (_, asyncOprt) in asyncOperationDict)
                {
                    if (asyncOprt == null)
                        Debug.LogError("[AsyncOperationConcurrent] asyncOprt is null");
                    if (asyncOprt != null && !asyncOprt.isDone)
                    {
                        return false;
                    }
                }
                foreach (var (_, operation) in operationDict)
                {
                    if (operation == null)
                        Debug.LogError("[AsyncOperationConcurrent] operation is null");
                    if (operation != null && !operation.IsDone)
                    {
                        return false;
                    }
                }

                // A group with nothing registered, including one just cleared, reports done at
                // once.
                return true;
            }
        }

        public void Add(AsyncOperation _asyncOprt)
        {
            asyncOperationDict[_asyncOprt] = _asyncOprt;
        }
        public void Add(IOperationIsDone _operation)
        {
            operationDict[_operation] = _operation;
        }

        /// <summary>
        /// Forgets the registered operations without touching them.
        /// </summary>
        public void Clear()
        {
            asyncOperationDict.Clear();
            operationDict.Clear();
        }

    }
}
