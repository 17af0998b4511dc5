using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Special collection model that takes care of installing and updating canvas objects for each item it manages.
  /// </summary>
  /// <remarks>
  /// While this class does take care of the canvas representation of its managed items, it does not actually manage the items itself. So
  /// each item has to be added manually to the model by using the <see cref="Add"/> method. The class exposes an API 
  /// similar to <see cref="IObservableCollection{T}"/>
  /// </remarks>
  /// <typeparam name="T">The managed item type. T can be any reference type.</typeparam>
  public class InstallingCanvasModel<T> : CanvasObjectInstaller<T>
  {
    /// <summary>
    /// Installers are tried in the order they were added; the first one that registers any canvas
    /// object wins for an item.
    /// </summary>
    private readonly List<ICanvasObjectInstaller<T>> installers = new List<ICanvasObjectInstaller<T>>();
    /// <summary>
    /// Default places every item's visuals in the last group of the canvas.
    /// </summary>
    private ICanvasObjectGroupProvider<T> groupProvider = CanvasObjectGroupProviders.ForLastGroup<T>();

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="canvas">The canvas the model should use when creating canvas objects.</param>
    public InstallingCanvasModel(CanvasControl canvas) : base(canvas)
    {
    }

    /// <summary>
    /// Gets or sets the provider for <see cref="CanvasObject">objects</see> in which the visuals for the given item are inserted.
    /// </summary>
    public ICanvasObjectGroupProvider<T> GroupProvider
    {
      get { return groupProvider; }
      set
      {
        // Assigning the current provider again is a no-op, so it never throws even when that
        // provider is null.
        if (value != groupProvider)
        {
          if (value == null)
          {
            // A null provider is refused because CreateInstallerContext calls it for every item
            // without a null check.
            throw new ArgumentNullException();
          }
          else
          {
            groupProvider = value;
          }
        }
      }
    }

    /// <summary>
    /// Creates the <see cref="DefaultInstallContext"/> instance that is passed to <see cref="ICanvasObjectInstaller{T}.Install"/>. 
    /// </summary>
    /// <remarks>
    /// This method can be overridden to customize the context instance or to set the canvas object group for the
    /// given item.
    /// </remarks>
    /// <param name="forItem">The item the context is created for.</param>
    /// <returns></returns>
    [NotNull]
    protected virtual DefaultInstallContext CreateInstallerContext(T forItem)
    {
      // The group is resolved once per item here, so a provider that changes its answer affects
      // only later installs.
      return new DefaultInstallContext(canvas)
               {
                 CanvasObjectGroup = GroupProvider.GetCanvasObjectGroup(canvas, forItem)
               };
    }

    /// <summary>
    /// Adds the given installer to this model.
    /// </summary>
    /// <remarks>
    /// The installers are configured through the model. They receive a special context instance that
    /// uses the <see cref="GroupProvider"/> to determine where to place the items the deliver to the
    /// context.
    /// </remarks>
    /// <param name="installer"></param>
    public void AddInstaller(ICanvasObjectInstaller<T> installer)
    {
      installers.Add(installer);
    }

    /// <summary>
    /// Removes the given installer from this model.
    /// </summary>
    /// <param name="installer"></param>
    public void RemoveInstaller(ICanvasObjectInstaller<T> installer)
    {
      installers.Remove(installer);
    }

    /// <summary>
    /// If this implementation has registered any installers, they are used to determine the List&lt;CanvasObject&gt; for
    /// the given item. Otherwise it is assumed that descendant classes will override this method. 
    /// </summary>
    protected override IList<ICanvasObject> Install(T member)
    {
      var context = CreateInstallerContext(member);
      // A plain index loop over the live list; an installer that adds or removes installers during
      // Install changes which ones are still tried.
      for (var i = 0; i < installers.Count; i++)
      {
        var installer = installers[i];
        installer.Install(context, member);
        // Stops at the first installer that produced anything, so later installers never add
        // visuals on top of an earlier one. If none produce anything, the empty list is returned.
        if (context.InstalledObjects.Count > 0)
          break;
      }
      return context.InstalledObjects;
    }
  }
}
