using System;
using jh6;

namespace Viewer {
  /// <summary>
  /// Event arguments used to store object pairs belonging to a certain modification event.
  /// Usually it is required to keep track of an intial object and a modified copy.
  /// </summary>
  /// <typeparam name="T">Type parameter constrained to class.</typeparam>
  public class GraphItemEventArgs<T> : EventArgs where T : class {
    /// <summary>
    /// Both references are set only in the constructor, so a handler always sees the same pair the
    /// event was raised with.
    /// </summary>
    [Lh03] private readonly T original;
    [Lh03] private readonly T copy;

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphItemEventArgs{T}"/> class.
    /// </summary>
    /// <param name="original">The original.</param>
    /// <param name="copy">The copy.</param>
    public GraphItemEventArgs([Lh03] T original, [Lh03] T copy) {
      // The arguments are stored as given; whether the copy is a separate object from the original
      // depends on the caller.
      this.original = original;
      this.copy = copy;
    }

    /// <summary>
    /// Gets the original.
    /// </summary>
    [Lh03]
    public T Original {
      get { return this.original; }
    }

    /// <summary>
    /// Gets the copy.
    /// </summary>
    [Lh03]
    public T Copy {
      get { return this.copy; }
    }
  }
}
