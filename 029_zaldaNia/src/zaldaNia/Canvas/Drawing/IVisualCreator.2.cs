using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Drawing
{
  /// <summary>
  /// Interface that returns visual representations for a given paint context.
  /// </summary>
  public interface IVisualCreator
  {

    /// <summary>
    /// Returns a new <see cref="System.Windows.Media.Visual"/> instance if any.
    /// </summary>
    /// <param name="ctx">
    /// The context for which this instance needs to create a visual representation.
    /// </param>
    /// <returns>
    /// A <see cref="System.Windows.Media.Visual"/> or
    /// <see langword="null" />.
    /// </returns>
    [CanBeNull]
    System.Windows.Media.Visual CreateVisual(IPaintContext ctx);


    /// <summary>
    /// Updates an existing visual representation.
    /// </summary>
    /// <param name="ctx">
    /// The context for which this instance needs to update an existing visual representation.
    /// </param>
    /// <param name="oldVisual">The visual returned by a previous invocation of <see cref="CreateVisual"/>.</param>
    /// <returns>
    /// A <see cref="System.Windows.Media.Visual"/> or
    /// <see langword="null" />.
    /// </returns>
    [CanBeNull]
    System.Windows.Media.Visual UpdateVisual(IPaintContext ctx, System.Windows.Media.Visual oldVisual);
  }

}
