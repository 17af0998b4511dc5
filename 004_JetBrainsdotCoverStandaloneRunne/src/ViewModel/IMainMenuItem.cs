/*
 * A menu entry that also holds an array of profile menu nodes, so one item can offer several
 * profiles.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.dotCover.StandaloneRunner.History;

namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  public interface IMainMenuItem: IMenuNode
  {
    [SuppressMessage("Design", "CA1819:Properties should not return arrays", Justification = "We need it")]
    IProfileMenuNode[] ProfileNodes { get; }
  }
}
