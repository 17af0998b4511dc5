namespace zaldaNia.jalsaTro.UI.Input
{
  using zaldaNia.Support.Annotations;
  using zaldaNia.Canvas.Drawing;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Input;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// Describes a suggested fixed distance to a snap line if applicable.
  /// </summary>
  /// <remarks>
  /// This snap result extension defines the concept of a distance snapping, that is a certain distance relative to
  /// a different coordinate is suggested.
  /// </remarks>
  public class SnapLineSnapResult : SnapResult
  {
    /// <summary>
    /// One creator is cached per result and reused on every call to GetVisualCreator instead of
    /// asking the factory again.
    /// </summary>
    private SnapLineVisualCreator visualCreator;

    /// <summary>
    /// Creates a new snap result instance with the given parameters.
    /// </summary>
    /// <param name="weight">The weight to use in determining the best snapping if more than one snapping is possible.</param>
    /// <param name="delta">The delta suggested by the snapping.</param>
    /// <param name="tag">An arbitrary object tag to use in the snap result.</param>
    /// <param name="snapLine">An optional reference to the enclosing snap line. This may be <see langword="null"/>.</param>
    /// <param name="snappedCoordinates">The snapped coordinates.</param>
    /// <param name="movedObject">The object that is moved around.</param>
    public SnapLineSnapResult(double weight, double delta, [CanBeNull]object tag, [CanBeNull]SnapLine snapLine, PointD snappedCoordinates, [CanBeNull]object movedObject)
    {
      Weight = weight;
      Delta = delta;
      Tag = tag;
      SnapLine = snapLine;
      SnappedCoordinates = snappedCoordinates;
      MovedObject = movedObject;
    }

    /// <summary>
    /// Gets the enclosing snap line if any or <see langword="null"/> if this received directly from the provider.
    /// </summary>
    [CanBeNull]
    public SnapLine SnapLine { get; private set; }

    /// <summary>
    /// Gets the coordinates the proximity calculation and this result determined as the fixed
    /// snapping location.
    /// </summary>
    public PointD SnappedCoordinates { get; private set; }

    /// <summary>
    /// Gets the moved object the parent provider supplied.
    /// </summary>
    [CanBeNull]
    public object MovedObject { get; private set; }

    /// <summary>
    /// Gets or sets the delta that is suggested by this snap result instance.
    /// </summary>
    /// <seealso cref="ApplySnap"/>
    public double Delta { get; protected set; }

    /// <summary>
    /// Returns the creator for creating the visuals that highlight this snap result.
    /// </summary>
    /// <returns>A visual creator that is able to create objects providing visual
    /// information about this snap result.
    /// </returns>
    public override IVisualCreator GetVisualCreator() {
      if (visualCreator == null) {
        // The factory is invoked only the first time; later calls just rebind the cached creator.
        visualCreator = ServiceRegistry.GetInstance().GetSnapLineVisualCreatorFactory().Invoke();
      }
      // Rebinding runs on every call, so the creator always refers to this result even if it was
      // created for an earlier call.
      visualCreator.SetSnapResult(this);
      return visualCreator;
    }

    /// <summary>
    /// Calculate the coordinates, that would be snapped to by this
    /// result instance.
    /// </summary>
    /// <param name="unSappedCoordinates">The coordinates to change.</param>
    /// <param name="currentSnapState">The snap state containing information about the current snapping decision.</param>
    public override void ApplySnap(
      PointD unSappedCoordinates,
      SnapState currentSnapState) {

      // if no snap lines are set, we can't do anything
      if (SnapLine == null) {
        // A result without a snap line has no orientation, so it suggests no coordinate and leaves
        // the snap state unchanged.
        return;
      }

      // snap horizontal coordinate
      if (SnapLine.Orientation == Orientation2.Horizontal) {
        // A horizontal snap line fixes only Y. For example, with unsnapped Y 100 and Delta -5, the
        // snapped Y is 95 while X stays free.
        currentSnapState.SnapToY(unSappedCoordinates.Y + Delta);
        return;
      }

      // snap vertical coordinate
      currentSnapState.SnapToX(unSappedCoordinates.X + Delta);
      // Only the vertical branch sets the SnappedX flag explicitly after SnapToX; the horizontal
      // branch relies on SnapToY alone, and IsSnapped checks these flags.
      currentSnapState.SnapType |= SnapTypes.SnappedX;
    }

    /// <summary>
    /// Checks if the snapping of a certain coordinate yields
    /// that the given coordinates would be snapped to.
    /// </summary>
    /// <param name="unsnappedCoordinates">The original coordinates of the item before snapping.</param>
    /// <param name="finalSnapState">The result state of the snapping.</param>
    /// <returns>Returns true if this result would result in the given snapping instance.</returns>
    public override bool IsSnapped(PointD unsnappedCoordinates, SnapState finalSnapState) {
      if (SnapLine == null){
        // Without a snap line this result can never be the one that produced a snap.
        return false;
      }
      if (SnapLine.Orientation == Orientation2.Horizontal) {
        if ((finalSnapState.SnapType & SnapTypes.SnappedY) == 0) {
          return false;
        }
        // This is an exact floating-point comparison, so it matches only when the final Y was
        // computed the same way as in ApplySnap.
        return finalSnapState.Location.Y == unsnappedCoordinates.Y + Delta;
      }
      else {
        if ((finalSnapState.SnapType & SnapTypes.SnappedX) == 0) {
          return false;
        }
        // This is an exact comparison of X against the unsnapped X plus Delta, the same sum that
        // ApplySnap passes to SnapToX.
        return finalSnapState.Location.X == unsnappedCoordinates.X + Delta;
      }
    }
  }
}
