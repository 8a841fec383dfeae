// Stand-in for Zenject's installers: MonoInstaller(Base) and ScriptableObjectInstaller(Base/<T>), each given its container by injection.
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Unlike Zenject, which throws NotImplementedException, an InstallBindings that is not
    /// overridden throws ZenjectException in this stub.
    /// </summary>
    public class MonoInstallerBase : MonoBehaviour
    {
        [Inject]
        DiContainer container = null;

        protected DiContainer Container => container;

        public virtual void InstallBindings()
        {
            throw new ZenjectException(GetType() + " does not override InstallBindings.");
        }
    }

    public class MonoInstaller : MonoInstallerBase
    {
    }

    public class ScriptableObjectInstallerBase : ScriptableObject
    {
        [Inject]
        DiContainer container = null;

        protected DiContainer Container => container;

        public virtual void InstallBindings()
        {
            throw new ZenjectException(GetType() + " does not override InstallBindings.");
        }
    }

    public class ScriptableObjectInstaller : ScriptableObjectInstallerBase
    {
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
