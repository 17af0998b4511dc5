using System;

namespace zaldaNia.Graph.DemoBase.ViewerExt
{
  /// <summary>
  /// Holder for data needed for menu populating.
  /// </summary>
  public class PopulateMenuEventArgs : EventArgs
  {
    /// <summary>
    /// Set once in the constructor and never changed, so every handler sees the same item.
    /// </summary>
    private readonly IModelItem context;

    /// <summary>
    /// Creates a new instance of <see cref="PopulateMenuEventArgs"/> with a given <paramref name="context"/>.
    /// </summary>
    /// <param name="context">The context the menu should be populated for.</param>
    public PopulateMenuEventArgs(IModelItem context)
    {
      // A null context is accepted and stands for a menu opened over empty space.
      this.context = context;
    }

    /// <summary>
    /// The context of the event, i.e. the item the user right-clicked on, or <code>null</code>
    /// if the user created an empty area menu.
    /// </summary>
    public IModelItem Context
    {
      get { return context; }
    }
  }
}
