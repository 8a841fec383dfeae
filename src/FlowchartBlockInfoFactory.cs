/*
 * Zenject placeholder factory making a FlowchartBlockInfo from two strings.
 */
using Zenject;

public class FlowchartBlockInfoFactory : PlaceholderFactory<string, string, FlowchartBlockInfo>
{
}
