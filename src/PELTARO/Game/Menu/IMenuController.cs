/*
 * Contract for a named menu that can be initialised with parameters, reset, terminated, and told
 * when it gains or loses top.
 */
using NORVATEC;
using UnityEngine;

namespace PELTARO.Game.Menu
{
    public interface IMenuController : IHandleMsg, IShowableHidable
    {
        string Name {
            get;
        }

        void Init(IStringObjectDict _param);
        void Terminate();
        void ResetMenu();

        void GainTop();
        void LostTop();
    }
}
