using System;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// The kinds of pointer devices.
  /// </summary>
  [Flags]
  public enum PointerTypes {
    /// <summary>
    /// No device.
    /// </summary>
    Never = 0,
    /// <summary>
    /// The mouse.
    /// </summary>
    Mouse = 1,
    /// <summary>
    /// Touch input.
    /// </summary>
    Touch = 2,
    /// <summary>
    /// All devices.
    /// </summary>
    Always = 3
  }
}
