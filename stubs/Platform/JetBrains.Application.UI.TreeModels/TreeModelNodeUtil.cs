// Stand-in for the platform's helpers of tree nodes: the value a node stands for, once its wrapper is taken off.
namespace JetBrains.Application.UI.TreeModels
{
  public static class TreeModelNodeUtil
  {
    public static object GetMeaningfulDataValue(this JetBrains.TreeModels.TreeModelNode node) =>
      node?.DataValue is IMeaningfulDataValueWrapper wrapper ? wrapper.OriginalValue : node?.DataValue;
  }
}
