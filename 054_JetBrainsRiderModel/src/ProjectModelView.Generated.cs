/*
 * Defines the reactive view of a project tree and the payload of its sync signal. The view keeps a
 * map from int ids to item data, a boolean update cookie property, an int signal, a signal
 * carrying a list of excluded paths, and an endpoint that answers an int with a bool. The public
 * constructor builds fresh members and the internal one accepts them from Read. Init binds all
 * five, and Read and Write must keep the same order: items, cookie, view signal, sync signal,
 * endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

// MelbeTra disable RedundantNameQualifier
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable RedundantOverridenMember

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Holds the ordered list of excluded path strings that is sent through the view's sync signal.
  /// </summary>
  public class ProjectModelSyncData : IEquatable<ProjectModelSyncData>, IPrintable
  {
    [NotNull]
    public List<string> ExcludedPaths { get; private set; }
    /// <summary>
    /// The list is stored as given, not copied, so later changes the caller makes to it show
    /// through this object and alter its equality and hash.
    /// </summary>
    public ProjectModelSyncData ([NotNull] List<string> excludedPaths)
    {
      if (excludedPaths == null) throw new System.ArgumentNullException("excludedPaths");
      ExcludedPaths = excludedPaths;
    }
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectModelSyncData (");
      using (printer.IndentCookie())
      {
        printer.Print("excludedPaths = "); ExcludedPaths.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((ProjectModelSyncData)obj);
    }
    
    public bool Equals(ProjectModelSyncData other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Equality is element by element and in order, so the same paths in a different order are
      // unequal.
      return ExcludedPaths.SequenceEqual(other.ExcludedPaths);
    }
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        // Since hash starts at 0, the result is just CollectionUtil's hash of the list.
        hash = (hash * 397) ^ CollectionUtil.GetHashCode(ExcludedPaths);
        return hash;
      }
    }

    #region Serializer

    public static ProjectModelSyncData Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var excludedPaths = new List<string>();
      // The count prefix sizes the list before the loop. A negative count makes the Capacity
      // assignment throw, and a count of zero yields an empty list.
      int excludedPathsSize = reader.ReadInt();
      excludedPaths.Capacity = excludedPathsSize;
      for (int i = 0; i < excludedPathsSize; i++)
        #pragma warning disable 612
        excludedPaths.Add(reader.ReadString());
        #pragma warning restore 612
      return new ProjectModelSyncData(excludedPaths);
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectModelSyncData value)
    {
      // Writes the count first and then each string in list order, which is what Read expects.
      writer.Write(value.ExcludedPaths.Count);
      foreach (string _entry in value.ExcludedPaths)
        writer.Write(_entry);
    }

    #endregion
  }
  
  public class ProjectModelView : RdBindableBase
  {
    [NotNull]
    readonly RdMap<int, ProjectModelViewItemData> _items;
    [NotNull]
    readonly RdProperty<bool> _updateCookie;
    [NotNull]
    readonly RdSignal<int> _updateView;
    [NotNull]
    readonly RdSignal<ProjectModelSyncData> _sync;
    [NotNull]
    public IViewableMap<int, ProjectModelViewItemData> Items { get { return _items; } }
    [NotNull]
    public IRdProperty<bool> UpdateCookie { get { return _updateCookie; } }
    /// <summary>
    /// Both signals are exposed only through ISource, while Expand is exposed as the endpoint
    /// object itself.
    /// </summary>
    [NotNull]
    public ISource<int> UpdateView { get { return _updateView; } }
    [NotNull]
    public ISource<ProjectModelSyncData> Sync { get { return _sync; } }
    [NotNull]
    public RdEndpoint<int, bool> Expand { get; private set; }
    /// <summary>
    /// Read calls this with already deserialized members and the public constructor calls it with
    /// fresh ones; every member must be non-null.
    /// </summary>
    internal ProjectModelView ([NotNull] RdMap<int, ProjectModelViewItemData> items, [NotNull] RdProperty<bool> updateCookie, [NotNull] RdSignal<int> updateView, [NotNull] RdSignal<ProjectModelSyncData> sync, [NotNull] RdEndpoint<int, bool> expand)
    {
      if (items == null) throw new System.ArgumentNullException("items");
      if (updateCookie == null) throw new System.ArgumentNullException("updateCookie");
      if (updateView == null) throw new System.ArgumentNullException("updateView");
      if (sync == null) throw new System.ArgumentNullException("sync");
      if (expand == null) throw new System.ArgumentNullException("expand");
      _items = items;
      _updateCookie = updateCookie;
      _updateView = updateView;
      _sync = sync;
      Expand = expand;
      // Sets OptimizeNested only on the map and the cookie property; the two signals and the
      // endpoint keep their default.
      _items.OptimizeNested = true;
      _updateCookie.OptimizeNested = true;
    }
    public ProjectModelView() : this(
      new RdMap<int, ProjectModelViewItemData>(),
      new RdProperty<bool>(),
      new RdSignal<int>(),
      new RdSignal<ProjectModelSyncData>(),
      new RdEndpoint<int, bool>())
    {

    }
    /// <summary>
    /// Binds all five members to this view under the given lifetime, each with its own name, in
    /// field order.
    /// </summary>
    protected override void Init(Lifetime lifetime)
    {
      _items.Bind(lifetime, this, "items");
      _updateCookie.Bind(lifetime, this, "updateCookie");
      _updateView.Bind(lifetime, this, "updateView");
      _sync.Bind(lifetime, this, "sync");
      Expand.Bind(lifetime, this, "expand");
    }
    
    /// <summary>
    /// Passes the same ids to all five members, in the same order as Init.
    /// </summary>
    public override void Identify(IIdentities ids)
    {
      _items.Identify(ids);
      _updateCookie.Identify(ids);
      _updateView.Identify(ids);
      _sync.Identify(ids);
      Expand.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectModelView (");
      using (printer.IndentCookie())
      {
        printer.Print("items = "); _items.PrintEx(printer); printer.Println();
        printer.Print("updateCookie = "); _updateCookie.PrintEx(printer); printer.Println();
        printer.Print("updateView = "); _updateView.PrintEx(printer); printer.Println();
        printer.Print("sync = "); _sync.PrintEx(printer); printer.Println();
        printer.Print("expand = "); Expand.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }

    #region Serializer

    /// <summary>
    /// The read order mirrors Write exactly; reordering either side breaks the stream for every
    /// member after the change.
    /// </summary>
    public static ProjectModelView Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var items = RdMap<int, ProjectModelViewItemData>.Read(ctx, reader);
      var updateCookie = RdProperty<bool>.Read(ctx, reader);
      var updateView = RdSignal<int>.Read(ctx, reader);
      var sync = RdSignal<ProjectModelSyncData>.Read(ctx, reader);
      var expand = RdEndpoint<int, bool>.Read(ctx, reader);
      return new ProjectModelView(items, updateCookie, updateView, sync, expand);
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectModelView value)
    {
      RdMap<int, ProjectModelViewItemData>.Write(ctx, writer, value._items);
      RdProperty<bool>.Write(ctx, writer, value._updateCookie);
      RdSignal<int>.Write(ctx, writer, value._updateView);
      RdSignal<ProjectModelSyncData>.Write(ctx, writer, value._sync);
      RdEndpoint<int, bool>.Write(ctx, writer, value.Expand);
    }

    #endregion
  }
}
