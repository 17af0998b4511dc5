using zaldaNia.Canvas;


namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Factory class that provides several <see cref="ICanvasObjectGroupProvider{T}"/> to be used for styles.
  /// </summary>
  public static class CanvasObjectGroupProviders
  {
    #region Predefined ICanvasObjectGroupProviders

    /// <summary>
    /// Creates a new group provider that always provides the given <see cref="CanvasObjectGroup"/>.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    /// <param name="group">the group to be provided</param>
    public static ICanvasObjectGroupProvider<T> ForGroup<T>(CanvasObjectGroup group)
    {
      // Every canvas and item gets the same group; forItem is ignored.
      return new FixedGroupProvider<T>(group);
    }

    /// <summary>
    /// Static group provider which uses the root as CanvasObjectGroup.
    /// </summary>
    public static ICanvasObjectGroupProvider<T> ForRoot<T>()
    {
      return new RootGroupProvider<T>();
    }

    /// <summary>
    /// Static group provider which uses the root's last group as CanvasObjectGroup.
    /// </summary>
    public static ICanvasObjectGroupProvider<T> ForLastGroup<T>()
    {
      return new LastGroupProvider<T>();
    }

    /// <summary>
    /// Static group provider which uses the root's first group as CanvasObjectGroup.
    /// </summary>
    public static ICanvasObjectGroupProvider<T> ForFirstGroup<T>()
    {
      return new FirstGroupProvider<T>();
    }

    #endregion

    #region Internal Members

    private class FixedGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      private readonly CanvasObjectGroup group;

      public FixedGroupProvider(CanvasObjectGroup group)
      {
        this.group = group;
      }

      #region ICanvasObjectGroupProvider<T> Members

      public CanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        return group;
      }

      #endregion
    }

    private class RootGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      #region ICanvasObjectGroupProvider<T> Members

      public CanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        // Returns the root of whichever canvas is passed, so one provider serves several canvases.
        return canvas.Root;
      }

      #endregion
    }

    private class LastGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      #region ICanvasObjectGroupProvider<T> Members

      public CanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        // Only direct children of the root are scanned, from last to first. The first group found
        // is returned; if there is none, the root itself is returned.
        CanvasObjectGroup root = canvas.Root;
        CanvasObjectGroup aboveNodes = root;
        CanvasObject co = root.Last;
        while (co != null)
        {
          if (co is CanvasObjectGroup)
          {
            aboveNodes = (CanvasObjectGroup)co;
            break;
          }
          co = co.Previous;
        }
        return aboveNodes;
      }

      #endregion
    }


    private class FirstGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      #region ICanvasObjectGroupProvider<T> Members

      public CanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        // Same rule as LastGroupProvider, but scanning from the first child forward; without any
        // child group the root is returned.
        CanvasObjectGroup root = canvas.Root;
        CanvasObjectGroup firstNodeGroup = root;
        CanvasObject co = root.First;
        while (co != null)
        {
          if (co is CanvasObjectGroup)
          {
            firstNodeGroup = (CanvasObjectGroup)co;
            break;
          }
          co = co.Next;
        }
        return firstNodeGroup;
      }

      #endregion
    }

    #endregion

  }
}
