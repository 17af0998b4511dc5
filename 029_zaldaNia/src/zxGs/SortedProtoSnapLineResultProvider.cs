using System.Collections.Generic;
using zaldaNia.Controls.Input;

#nullable enable

namespace zxGs {
  /// <summary>
  /// Collects orthogonal snap lines into a given collection.
  /// </summary>
  public class SortedProtoSnapLineResultProvider : AbstractSnapLineResultProvider {
    private readonly ICollection<SnapLine> snapLines;

    /// <summary>
    /// Initializes a new instance of the <see cref="SortedProtoSnapLineResultProvider"/> class, placing
    /// Snapline instances in the parameter snapLines
    /// </summary>
    /// <param name="context">The <see cref="IInputModeContext"/> of the gesture.</param>
    /// <param name="snapLines">The collection of SnapLines</param>
    public SortedProtoSnapLineResultProvider([NotNull] IInputModeContext context, [NotNull] ICollection<SnapLine> snapLines)
      : base(context) {
      this.snapLines = snapLines;
    }

    /// <summary>
    /// Adds a new SnapLine instance to the list of candidates.
    /// </summary>
    /// <param name="snapLine">The candidate to add.</param>
    public void AddOrthogonalSnapLine([NotNull] OrthogonalSnapLine snapLine) {
      snapLines.Add(snapLine);
    }
  }
}
