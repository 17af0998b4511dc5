using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  // The change reports of a graph that its events don't carry, each with the old value: a folding manager
  // finds them in its master graph's lookup and follows them into its views.

  /// <summary>Reports a changed tag of a graph's item.</summary>
  public class TagChangeReporter
  {
    public event Action<ITaggable, object, object> TagChanged;

    internal void OnTagChanged(ITaggable item, object oldTag, object newTag)
    {
      if (TagChanged != null) TagChanged(item, oldTag, newTag);
    }
  }

  /// <summary>Reports a changed text of a graph's label.</summary>
  public class LabelTextChangeReporter
  {
    public event LabelTextChangedHandler TextChanged;

    internal void OnTextChanged(ILabel label, string oldText)
    {
      if (TextChanged != null) TextChanged(label, oldText);
    }
  }

  /// <summary>Reports a moved bend of a graph's edge.</summary>
  public class BendLocationChangeReporter
  {
    public event Action<IBend, PointD> LocationChanged;

    internal void OnLocationChanged(IBend bend, PointD oldLocation)
    {
      if (LocationChanged != null) LocationChanged(bend, oldLocation);
    }
  }

  /// <summary>Reports a changed preferred size of a graph's label.</summary>
  public class LabelSizeChangeReporter
  {
    public event LabelSizeChangedHandler PreferredSizeChanged;

    internal void OnPreferredSizeChanged(ILabel label, SizeD oldSize)
    {
      if (PreferredSizeChanged != null) PreferredSizeChanged(label, oldSize);
    }
  }

  /// <summary>Reports a changed location parameter of a graph's port.</summary>
  public class PortLocationChangeReporter
  {
    public event Action<IPort, IPortLocationModelParameter> LocationModelParameterChanged;

    internal void OnLocationModelParameterChanged(IPort port, IPortLocationModelParameter oldParameter)
    {
      if (LocationModelParameterChanged != null) LocationModelParameterChanged(port, oldParameter);
    }
  }
}
