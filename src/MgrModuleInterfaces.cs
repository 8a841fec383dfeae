/// <summary>
///     the interface of all managers
///     need to be initialized
/// </summary>
public interface IInit
{
    /// <summary>
    ///     initialize the manager
    /// </summary>
    void Init();
}

/// <summary>
///     the interface of all managers
///     need to be destroyed
/// </summary>
public interface IDestroy
{
    /// <summary>
    ///     destroy the manager
    /// </summary>
    void OnDestroy();
}
/// <summary>
///     the base class of all controllers.
///     Init and OnDestroy do nothing unless overridden.
/// </summary>
public abstract class Controller : IInit, IDestroy
{
    /// <summary>
    ///     initialization
    /// </summary>
    public virtual void Init() { }

    /// <summary>
    ///     called when the controller is destroyed
    /// </summary>
    public virtual void OnDestroy() { }
}

/// <summary>
/// Init and OnDestroy come from Controller as empty virtual methods; restating IInit and IDestroy
/// here adds no members, so a manager overrides only the steps it needs.
/// </summary>
public abstract class Manager : Controller, IManager, IInit, IDestroy {

}

/// <summary>
/// Same as Manager: setup and teardown are inherited no-ops from Controller, so a module without
/// overrides does nothing on Init or OnDestroy.
/// </summary>
public abstract class Module : Controller, IModule, IInit, IDestroy {
 

}

/// <summary>
///     a manager service: MainController inits and destroys every one
/// </summary>
public interface IManager : IInit, IDestroy { }

/// <summary>
///     a module service: MainController inits and destroys every one after the managers
/// </summary>
public interface IModule : IInit, IDestroy { }
