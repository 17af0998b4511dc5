using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Provides the handles for an item.
  /// </summary>
  public interface IHandleProvider {
    /// <summary>
    /// Gets the handles for the given context.
    /// </summary>
    [NotNull]
    ICollection<IHandle> GetHandles(IInputModeContext inputModeContext);
  }
}
