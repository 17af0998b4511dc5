using System.Collections.Generic;

using zaldaNia.Support.Annotations;

#pragma warning disable 1591
namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Provides Handles for a specific item for a given <see cref="IInputModeContext">input mode context</see>.
  /// </summary>
  /// <seealso cref="IHandle" />
  public interface IHandlesProvider {
    /// <summary>
    /// Gets the handles for the given input mode context.
    /// </summary>
    /// <param name="inputModeContext">Input mode context.</param>
    /// <returns>A collection of handles.</returns>
    [NotNull]
    ICollection<IHandle> GetHandles(IInputModeContext inputModeContext);
  }
}
