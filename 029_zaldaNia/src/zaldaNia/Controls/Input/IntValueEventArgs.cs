using System;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// Event arguments that carry a single integer value.
  /// </summary>
  internal sealed class IntValueEventArgs : EventArgs
  {
    /// <summary>
    /// Backing field for Value; it starts at zero until set.
    /// </summary>
    private int value;

    internal int Value
    {
      get { return value; }
      set { this.value = value; }
    }
  }
}
