using System;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout.Tree
{
  /// <summary>
  /// Holds the distances and the edge routing style of a bus.
  /// </summary> 
  public class NodePlacerBus
  {
    // routing style of the bus edges
    private sbyte busStyle = 1;
    private double alignmentFactor = 0.5;

    // The minimum distance between two stacked nodes.
    private double minimumNodeDistance = 15;
    
    // The space above and below the bus.
    private double minimumBusDistance = 10;

    public NodePlacerBus()
    {
    }

    /// <summary>gets the minimum node distance</summary>
    public virtual double MinimumNodeDistance {
      get {
        return minimumNodeDistance;
      }
      set {
        if(value < 0)
          throw new ArgumentException("Negative minimum node distance: " + value);
        minimumNodeDistance = value;
      }
    }
    
    /// <summary>gets the minimum bus distance</summary>
    public virtual double MinimumBusDistance {
      get {
        return minimumBusDistance;
      }
      set {
        if(value < 0)
          throw new ArgumentException("Negative minimum bus distance: " + value);
        minimumBusDistance = value;
      }
    }

    /// <summary>
    /// Gets or sets the alignment factor of the bus.
    /// </summary>
    public virtual double AlignmentFactor
    {
      get
      {
        return alignmentFactor;
      }
      set
      {
        alignmentFactor = value;
      }
    }

    /// <summary>gets the bus edge drawing mode</summary>
    public virtual BusRoutingStyle BusMode {
      get {
        return (BusRoutingStyle) busStyle;
      }
      set {
        sbyte value1 = (sbyte) value;
        switch(value1)
        {
          case 0:
          case 1:
          case 2:
            busStyle = (sbyte) value;
            break;
          default:
            throw new ArgumentException("Unknown edge routing style: " + (sbyte)value);
        }
      }
    }

  }
}
