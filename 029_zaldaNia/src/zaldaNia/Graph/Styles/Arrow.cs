using System.ComponentModel;
using System.Windows.Media;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using Obfuscation = System.Reflection.ObfuscationAttribute;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Defines how an arrowhead of an edge should be painted.
  /// </summary>
  [Obfuscation(ApplyToMembers = false, Exclude = true, StripAfterObfuscation = false)]
  public sealed class Arrow : IArrow, System.ICloneable
  {
    /// <summary>
    /// Cached concrete arrow built from the five settings below; every setter that changes a
    /// setting clears it so the next use rebuilds it.
    /// </summary>
    private IArrow _memoArrow;
    private double _cropLength;
    private Pen _pen;
    private Brush _brush;
    private ArrowType _type = ArrowType.Default;
    private double _scale = 1.0d;

    /// <summary>Instantiates a simple arrow.</summary>
    public Arrow()
    {
    }

    /// <summary>Instantiates a simple arrow of the given color.</summary>
    public Arrow(Color arrowColor)
    {
      // The brush is frozen before the pen is built on it, so the pen shares an unmodifiable
      // brush.
      Brush = new SolidColorBrush(arrowColor);
      Brush.Freeze();
      Pen = new Pen(Brush, 1.0);
      Pen.Freeze();
    }

    /// <summary>
    /// Gets or sets the type of this arrow.
    /// </summary>
    [DefaultValue(ArrowType.Default)]
    [Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public ArrowType Type
    {
      get
      {
        return _type;
      }
      set
      {
        // Setting an equal value keeps the cached concrete arrow instead of rebuilding it.
        if (_type == value) return;
        _memoArrow = null;
        _type = value;
      }
    }

    /// <summary>
    /// The extension factor that is used to scale the visual arrow representation.
    /// </summary>
    /// <value>A value larger than 1 results in a larger arrow, values smaller than 1 in a smaller arrow.</value>
    [DefaultValue(1.0)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double Scale
    {
      get
      {
        return _scale;
      }
      set
      {
        if (_scale == value) return;
        _memoArrow = null;
        _scale = value;
      }
    }

    /// <summary>
    /// The line pen to use for painting the arrow representation.
    /// </summary>
    /// <value>a valid <code>Pen</code> instance.</value>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [CanBeNull]
    [DefaultValue(null)]
    public Pen Pen
    {
      get
      {
        return _pen;
      }
      set
      {
        // Equals here is object equality, so a different but equal pen instance also keeps the
        // cache.
        if (Equals(_pen, value)) return;
        _memoArrow = null;
        _pen = value;
      }
    }

    /// <summary>
    /// The fill brush to use for painting the arrow representation.
    /// </summary>
    /// <value>a valid <code>Brush</code> instance.</value>
    [DefaultValue(null)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [CanBeNull]
    public Brush Brush
    {
      get
      {
        return _brush;
      }
      set
      {
        if (Equals(_brush, value)) return;
        _memoArrow = null;
        _brush = value;
      }
    }

    /// <summary>
    /// When this arrow is not concrete (e.g. in the <see cref="T:zaldaNia.Graph.Styles.Arrows" /> collection), this
    /// property describes the effect this arrowhead should cause for the connected edge.
    /// </summary>
    [DefaultValue(0.0)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double CropLength
    {
      get
      {
        return _cropLength;
      }
      set
      {
        if (_cropLength == value) return;
        _memoArrow = null;
        _cropLength = value;
      }
    }

    /// <summary>
    /// When this arrow is not concrete (e.g. in the <see cref="T:zaldaNia.Graph.Styles.Arrows" /> collection), this
    /// property describes the length of visual representation of this arrowhead.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    double IArrow.Length
    {
      get
      {
        // The length is taken from the concrete arrow, so it reflects the type, pen width and
        // scale at this moment.
        EnsureMemo();
        return _memoArrow.Length;
      }
    }

    /// <summary>
    /// Builds the concrete arrow lazily; a scale of zero or less makes this throw from the
    /// DefaultArrow constructor.
    /// </summary>
    internal void EnsureMemo()
    {
      if (_memoArrow != null) return;
      _memoArrow = DefaultArrow.DefaultArrowFor(_type, _pen, _brush, _cropLength, _scale);
    }

    /// <summary>
    /// Delegates to the concrete arrow, so the returned creator reflects the settings at call time,
    /// not later changes.
    /// </summary>
    IArrowVisualCreator IArrow.GetVisualCreator(IGraph graph, bool atSource, PointD anchor,
                                                                     PointD direction)
    {
      EnsureMemo();
      return _memoArrow.GetVisualCreator(graph, atSource, anchor, direction);
    }

    IArrowBoundsProvider IArrow.GetBoundsProvider(IGraph graph, bool atSource,
                                                               PointD anchor, PointD direction)
    {
      EnsureMemo();
      return _memoArrow.GetBoundsProvider(graph, atSource, anchor, direction);
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <returns>
    /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
    /// </returns>
    /// <param name="other">An object to compare with this object.</param>
    public bool Equals([CanBeNull] Arrow other)
    {
      if (other == null)
        return false;
      if (ReferenceEquals(this, other))
      {
        return true;
      }
      // Compares settings only, not the cached arrow, so two arrows with equal settings are equal
      // even if one has not built its cache yet.
      return Equals(other._type, _type) && other._cropLength.Equals(_cropLength) && other._scale.Equals(_scale) && Equals(other._pen, _pen) && Equals(other._brush, _brush);
    }

    /// <summary>
    /// Determines whether the specified <see cref="T:System.Object" /> is equal to the current <see cref="T:System.Object" />.
    /// </summary>
    /// <returns>
    /// true if the specified object  is equal to the current object; otherwise, false.
    /// </returns>
    /// <param name="obj">The object to compare with the current object. </param>
    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      // Exact type check keeps Equals symmetric; the class is sealed, so no subtype could match
      // anyway.
      if (obj.GetType() != typeof(Arrow))
        return false;
      return Equals((Arrow)obj);
    }

    /// <summary>
    /// Serves as a hash function for a particular type. 
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object" />.
    /// </returns>
    public override int GetHashCode()
    {
      unchecked
      {
        // Hashes the same five fields that Equals compares, so equal arrows hash alike; mutating a
        // setting changes the hash.
        int result = _type.GetHashCode();
        result = result*397 ^ _cropLength.GetHashCode();
        result = result * 397 ^ _scale.GetHashCode();
        result = result*397 ^ (_pen != null ? _pen.GetHashCode() : 0);
        result = result*397 ^ (_brush != null ? _brush.GetHashCode() : 0);
        return result;
      }
    }

    object System.ICloneable.Clone()
    {
      // Shallow copy: the clone shares the pen, brush and the cached concrete arrow, which stays
      // valid because the settings are copied too.
      return MemberwiseClone();
    }

    /// <summary>
    /// Returns an immutable representation of this arrow that is the best concrete implementation
    /// for the current <see cref="P:zaldaNia.Graph.Styles.Arrow.Type" />, <see cref="P:zaldaNia.Graph.Styles.Arrow.Scale" />,
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.Pen" />, <see cref="P:zaldaNia.Graph.Styles.Arrow.Brush" /> and
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.CropLength" />.
    /// </summary>
    [NotNull]
    public IArrow GetConcrete()
    {
      EnsureMemo();
      return _memoArrow;
    }

    public override string ToString()
    {
      return string.Format("Arrow[Type: {0}]", _type);
    }
  }
}
