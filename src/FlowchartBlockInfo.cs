/// <summary>
/// Names one block of one flowchart.
/// </summary>
public class FlowchartBlockInfo
{
    public readonly string flowchartName;
    public readonly string blockName;

    public FlowchartBlockInfo(string _flowchartName, string _blockName)
    {
        flowchartName = _flowchartName;
        blockName = _blockName;
    }
}
