/*
 * Lets the value behind a tree model node be edited within a solution.
 */
using JetBrains.Application.UI.TreeModels;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  public interface INodeValueEditable
  {
    void EditNodeValue(ISolution solution, TreeModelNode node);
  }
}
