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
    /// Creates a new group provider that always provides the given <see cref="ICanvasObjectGroup"/>.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    /// <param name="group">the group to be provided</param>
    public static ICanvasObjectGroupProvider<T> ForGroup<T>(ICanvasObjectGroup group)
    {
      // Every canvas and item gets the same group; forItem is ignored.
      return new FixedGroupProvider<T>(group);
    }

    /// <summary>
    /// Static group provider which uses the root as ICanvasObjectGroup.
    /// </summary>
    public static ICanvasObjectGroupProvider<T> ForRoot<T>()
    {
      return new RootGroupProvider<T>();
    }

    /// <summary>
    /// Static group provider which uses the root's last group as ICanvasObjectGroup.
    /// </summary>
    public static ICanvasObjectGroupProvider<T> ForLastGroup<T>()
    {
      return new LastGroupProvider<T>();
    }

    /// <summary>
    /// Static group provider which uses the root's first group as ICanvasObjectGroup.
    /// </summary>
    public static ICanvasObjectGroupProvider<T> ForFirstGroup<T>()
    {
      return new FirstGroupProvider<T>();
    }

    #endregion

    #region Internal Members

    private class FixedGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      private readonly ICanvasObjectGroup group;

      public FixedGroupProvider(ICanvasObjectGroup group)
      {
        this.group = group;
      }

      #region ICanvasObjectGroupProvider<T> Members

      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        return group;
      }

      #endregion
    }

    private class RootGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      #region ICanvasObjectGroupProvider<T> Members

      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        // Returns the root of whichever canvas is passed, so one provider serves several canvases.
        return canvas.Root;
      }

      #endregion
    }

    private class LastGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      #region ICanvasObjectGroupProvider<T> Members

      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        // Only direct children of the root are scanned, from last to first. The first group found
        // is returned; if there is none, the root itself is returned.
        ICanvasObjectGroup root = canvas.Root;
        ICanvasObjectGroup aboveNodes = root;
        ICanvasObject co = root.Last;
        while (co != null)
        {
          if (co is ICanvasObjectGroup)
          {
            aboveNodes = (ICanvasObjectGroup)co;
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

      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        // Same rule as LastGroupProvider, but scanning from the first child forward; without any
        // child group the root is returned.
        ICanvasObjectGroup root = canvas.Root;
        ICanvasObjectGroup firstNodeGroup = root;
        ICanvasObject co = root.First;
        while (co != null)
        {
          if (co is ICanvasObjectGroup)
          {
            firstNodeGroup = (ICanvasObjectGroup)co;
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
