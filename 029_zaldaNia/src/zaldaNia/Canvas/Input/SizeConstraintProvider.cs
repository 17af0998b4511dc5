using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using SizeD = zaldaNia.Canvas.Geometry.Structs.SizeD;
using RectD = zaldaNia.Canvas.Geometry.Structs.RectD;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  ///  A <see cref="IItemSizeProvider{T}"/> which 
  /// accepts only minimum, maximum and minimum enclosed area size constraints.
  /// </summary>
  /// <typeparam name="T">The type of the owner of these constraints
  ///</typeparam>
  public class SizeConstraintProvider<T> : IItemSizeProvider<T> {

    private ISize minimumSize;
    private ISize maximumSize;
    private IRectangle minimumEnclosedArea;
    /// <summary>
    /// Constructs a new instance with the provided constraints.
    /// </summary>
    public SizeConstraintProvider(ISize minimumSize, ISize maximumSize, IRectangle minimumEnclosedArea) {
      this.minimumSize = minimumSize;
      this.maximumSize = maximumSize;
      this.minimumEnclosedArea = minimumEnclosedArea;
    }

    /// <summary>
    /// Constructs a new instance with the provided size constraints. A minimum enclosed area is not set.
    /// </summary>
    public SizeConstraintProvider(ISize minimumSize, ISize maximumSize) : this(minimumSize, maximumSize, ImmutableRectangle.Empty){}

    /// <summary>
    /// Gets or sets the maximum size constraint applicable to the item.
    /// </summary>
    public ISize MaximumSize {
      get {
        return maximumSize;
      }
      set {
        maximumSize = value;
      }
    }

    /// <summary>
    /// Gets or sets the minimum enclosed area applicable to the item.
    /// </summary>
    public IRectangle MinimumEnclosedArea {
      get {
        return minimumEnclosedArea;
      }
      set {
        minimumEnclosedArea = value;
      }
    }

    /// <summary>
    /// Gets or sets the minimum size constraint applicable to the item.
    /// </summary>
    public ISize MinimumSize {
      get {
        return minimumSize;
      }
      set {
        minimumSize = value;
      }
    }

    /// <summary>
    /// Returns the size from the associated minimum size field.
    /// </summary>
    public virtual SizeD GetMinimumSize(T item) {
      // The stored size is read on every call, so a change through the MinimumSize setter takes
      // effect at once.
      return minimumSize.ToSizeD();
    }

    /// <summary>
    /// Returns the size from the associated maximum size field.
    /// </summary>
    public virtual SizeD GetMaximumSize(T item) {
      return maximumSize.ToSizeD();
    }

    /// <summary>
    /// Returns the area from the associated minimum enclosed area field.
    /// </summary>
    public virtual RectD GetMinimumEnclosedArea(T item) {
      // Neither this nor the other getters checks the stored value for null before converting it.
      return minimumEnclosedArea.ToRectD();
    }
  }
}
