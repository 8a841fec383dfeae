namespace Fungus
{
    /// <summary>
    /// Type of variable.
    /// </summary>
    public enum VarTypeEnum
    {
        String = 0,
        Boolean = 1,
        Integer = 2,
        Float = 3,
        FloatList = 4,
        StringList = 5,
        List = 6,
        Table = 7
    }

    /// <summary>
    /// Operator types used when calculating a new variable value.
    /// </summary>
    public enum SetOperator
    {
        Assign,
        Negate,
        Add,
        Subtract,
        Multiply,
        Divide,
        ConvertDurationToText,

        // Data Structure Operators
        Clear,
        Merge,
        Concat,
        RemoveAt,
        Remove,
    }
}
