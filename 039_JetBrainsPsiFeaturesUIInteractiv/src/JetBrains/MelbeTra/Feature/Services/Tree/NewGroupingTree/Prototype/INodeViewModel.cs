using System;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>The view model of a node of the stored tree model, which its siblings are sorted by.</summary>
  public interface INodeViewModel : IAutomation, IComparable
  {
    NodeId Id { get; }
  }
}
