namespace zaldaNia.jalsaTro.UI.Input
{
  using System.Collections.Generic;
  using zaldaNia.Support.Annotations;
  using zaldaNia.Canvas.Input;

  /// <summary>
  /// Provides access to the collections of snap lines.
  /// </summary>
  /// <remarks>
  /// This class extends the <see cref="InputContextEventArgs"/> by offering access to collections of snap lines.
  /// </remarks>
  public class FixedSnapLineInputMode : InputContextEventArgs
  {
    /// <summary>
    /// The collection of <see cref="SnapLine"/> instances computed based the fixed nodes of the graph.
    /// </summary>
    private readonly ICollection<SnapLine> fixedNodeSnapLines;

    /// <summary>
    /// The collection of <see cref="SnapLine"/> instances computed based on the fixed bends of fixed edges in the graph.
    /// </summary>
    private readonly ICollection<SnapLine> fixedSegmentSnapLines;

    /// <summary>
    /// The collection of <see cref="SnapLine"/> instances computed based on the fixed ports of fixed edges in the graph.
    /// </summary>
    private readonly ICollection<SnapLine> fixedPortSnapLines;

    /// <summary>
    /// The collection of arbitrary additional <see cref="SnapLine"/> instances, independent of the actual graph.
    /// </summary>
    private readonly ICollection<SnapLine> additionalSnapLines;

    /// <summary>
    /// Initializes a new instance of the <see cref="FixedSnapLineInputMode"/> class.
    /// </summary>
    /// <param name="context">The enclosing context.</param>
    /// <param name="fixedNodeSnapLines">The snap lines that should snap to the fixed nodes.</param>
    /// <param name="fixedSegmentSnapLines">The snap lines that should snap to the edges.</param>
    /// <param name="fixedPortSnapLines">The snap lines that should snap to the ports of nodes.</param>
    /// <param name="additionalSnapLines">The snap lines that should snap to arbitrary additional coordinates.</param>
    public FixedSnapLineInputMode(
      [NotNull] IInputModeContext context,
      [NotNull] ICollection<SnapLine> fixedNodeSnapLines,
      [NotNull] ICollection<SnapLine> fixedSegmentSnapLines,
      [NotNull] ICollection<SnapLine> fixedPortSnapLines,
      [NotNull] ICollection<SnapLine> additionalSnapLines)
      : base(context) {
      // The four collections are kept by reference, not copied, so every Add method below writes
      // straight into the caller's collection and the caller sees the new snap line at once.
      this.fixedNodeSnapLines = fixedNodeSnapLines;
      this.fixedSegmentSnapLines = fixedSegmentSnapLines;
      this.fixedPortSnapLines = fixedPortSnapLines;
      this.additionalSnapLines = additionalSnapLines;
    }

    /// <summary>
    /// Adds a new <see cref="SnapLine"/> that will be snapped by fixed nodes.
    /// </summary>
    /// <param name="snapLine">The snap line instance to add.</param>
    public void AddFixedNodeSnapLine([NotNull]SnapLine snapLine) {
      // Duplicates are not filtered here; whether adding the same snap line twice has an effect
      // depends on the collection the caller passed in.
      fixedNodeSnapLines.Add(snapLine);
    }

    /// <summary>
    /// Adds a new <see cref="SnapLine"/> that will be snapped by fixed edges.
    /// </summary>
    /// <param name="snapLine">The snap line instance to add.</param>
    public void AddFixedSegmentSnapLine([NotNull] SnapLine snapLine) {
      // This goes into the segment collection only, so the line is not offered to moved nodes
      // through the node collection.
      fixedSegmentSnapLines.Add(snapLine);
    }

    /// <summary>
    /// Adds a new <see cref="SnapLine"/> that will be snapped by ports of fixed nodes.
    /// </summary>
    /// <param name="snapLine">The snap line instance to add.</param>
    public void AddFixedPortSnapLine([NotNull] SnapLine snapLine) {
      // Port snap lines are kept apart from node snap lines so that each can be collected and
      // snapped to separately.
      fixedPortSnapLines.Add(snapLine);
    }

    /// <summary>
    /// Adds a new arbitrary <see cref="SnapLine"/> that will be available for all kinds of moved objects.
    /// </summary>
    /// <param name="snapLine">The snap line instance to add.</param>
    public void AddAdditionalSnapLine([NotNull] SnapLine snapLine) {
      // Additional snap lines do not depend on the graph, so a caller can add guide lines at any
      // coordinate.
      additionalSnapLines.Add(snapLine);
    }
  }

}
