/// <summary>
/// The variable database that script commands read and write; VarMgr serves it.
/// </summary>
public interface IGameDatabase
{
}
