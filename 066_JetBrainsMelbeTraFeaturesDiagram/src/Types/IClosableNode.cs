namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  using System;
  using System.Windows.Input;

  /// <summary>
  /// Defines that node can be closed with the specified command
  /// </summary>
  public interface IClosableNode : IDisposable
  {
    /// <summary>
    /// Close command
    /// </summary>
    ICommand OnRemove { get; }
  }
}
