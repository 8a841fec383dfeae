// Stand-in for the maker's Fungus additions IVarGetter and IVarBlock: a flowchart as a variable scope and a block callable as a function.
namespace Fungus
{
    public interface IVarGetter
    {
        string name { get; }

        bool HasVar(string key);

        // The variables are the game's own IVariable objects, which this assembly can't name; dynamic lets
        // the game take the result as IVariable (or test it with is/as) without a cast.
        dynamic GetVar(string key);

        IVarBlock FindVarBlock(string name);
    }

    public interface IVarBlock
    {
        string BlockName { get; }
    }
}
