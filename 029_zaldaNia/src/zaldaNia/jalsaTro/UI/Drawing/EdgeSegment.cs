using System.ComponentModel;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A context that specifies properties relative to a certain edge segment.
  /// </summary>
  public sealed class EdgeSegment : INotifyPropertyChanged
  {
    /// <summary>
    /// The event args are shared and cached because the property name never changes, so each
    /// notification avoids a new allocation.
    /// </summary>
    static readonly PropertyChangedEventArgs isLastSegmentEventArgs = new PropertyChangedEventArgs("IsLastSegment");

    readonly EdgeSegmentContext ec;
    readonly int index;
    bool lastSegment;

    /// <summary>
    /// Segments are created only inside this assembly, through EdgeSegmentContext.CreateSegment,
    /// which passes the context and the segment index.
    /// </summary>
    internal EdgeSegment(EdgeSegmentContext ec, int index)
    {
      this.ec = ec;
      this.index = index;
    }

    /// <summary>
    /// The containing edge context.
    /// </summary>
    public EdgeSegmentContext EdgeContext
    {
      get { return ec; }
    }

    /// <summary>
    /// The index of this segment in the paths polyline. If this value is 0, the segment is at the source side of the
    /// edge, if the value is path.length-2, the segment is at the target side of the edge, for all other values
    /// the segment is contained in the middle of the edge.
    /// </summary>
    public int SegmentIndex
    {
      get { return index; }
    }

    /// <summary>
    /// Returns whether this context instance renders the last segment of the edge.
    /// </summary>
    public bool IsLastSegment
    {
      get
      {
        return lastSegment;
      }
      // Only code in this assembly can set this flag, and listeners are notified only when the
      // value actually changes.
      internal set
      {
        if (lastSegment != value)
        {
          lastSegment = value;
          OnPropertyChanged(isLastSegmentEventArgs);
        }
      }
    }

    void OnPropertyChanged(PropertyChangedEventArgs args)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, args);
    }

    /// <summary>
    /// Returns whether this context instance renders the first segment.
    /// </summary>
    public bool IsFirstSegment
    {
      get
      {
        // The first segment follows from the index alone and never changes, so unlike
        // IsLastSegment it raises no change notification.
        return index == 0;
      }
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Occurs when a property has changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
