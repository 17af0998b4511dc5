/*
 * Groups four channels into a bindable node of the protocol model: items being added, item ids
 * being removed, external paths being registered, and a single initialized event that carries no
 * payload. Identify assigns ids to each of the four signals, and Init binds each one under its own
 * fixed name for the given lifetime. Read and Write handle the signals in one fixed order,
 * addItem, removeItem, registerExternalPath and then initialized, so that order has to stay the
 * same in both methods. Outside code sees the channels only through the source interfaces, while
 * the concrete signals remain in private readonly fields.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Rider.Model;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.RdFramework;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;


namespace JetBrains.Rider.Model
{
  public class ProjectModelStructure : RdBindableBase
  {
    /// <summary>
    /// Each add event carries a whole ProjectModelStructureItem, which includes its own id, path
    /// and optional parent id.
    /// </summary>
    [NotNull] private readonly RdSignal<ProjectModelStructureItem> _addItem;
    /// <summary>
    /// Remove events carry only an int, not a full item.
    /// </summary>
    [NotNull] private readonly RdSignal<int> _removeItem;
    [NotNull] private readonly RdSignal<string> _registerExternalPath;
    [NotNull] private readonly RdVoidSignal _initialized;
    /// <summary>
    /// These properties expose each signal as a source to subscribe to, not as the concrete signal
    /// type.
    /// </summary>
    [NotNull] public ISource<ProjectModelStructureItem> AddItem => _addItem;
    [NotNull] public ISource<int> RemoveItem => _removeItem;
    [NotNull] public ISource<string> RegisterExternalPath => _registerExternalPath;
    [NotNull] public IVoidSource Initialized => _initialized;
    /// <summary>
    /// Every signal is required, so a null from the caller or from Read throws
    /// ArgumentNullException.
    /// </summary>
    internal ProjectModelStructure([NotNull] RdSignal<ProjectModelStructureItem> addItem, [NotNull] RdSignal<int> removeItem, [NotNull] RdSignal<string> registerExternalPath, [NotNull] RdVoidSignal initialized)
    {
      if (addItem == null) throw new System.ArgumentNullException("addItem");
      if (removeItem == null) throw new System.ArgumentNullException("removeItem");
      if (registerExternalPath == null) throw new System.ArgumentNullException("registerExternalPath");
      if (initialized == null) throw new System.ArgumentNullException("initialized");
      _addItem = addItem;
      _removeItem = removeItem;
      _registerExternalPath = registerExternalPath;
      _initialized = initialized;
    }

    /// <summary>
    /// The public constructor creates four new signals, and Read uses the internal constructor with
    /// signals it has restored.
    /// </summary>
    public ProjectModelStructure() : this(new RdSignal<ProjectModelStructureItem>(), new RdSignal<int>(), new RdSignal<string>(), new RdVoidSignal()) {}

    /// <summary>
    /// Each signal is bound under the name given here as a child of this node, and all four share
    /// the lifetime passed to Init.
    /// </summary>
    protected override void Init(Lifetime lifetime)
    {
      _addItem.Bind(lifetime, this, "addItem");
      _removeItem.Bind(lifetime, this, "removeItem");
      _registerExternalPath.Bind(lifetime, this, "registerExternalPath");
      _initialized.Bind(lifetime, this, "initialized");
    }
    /// <summary>
    /// Ids are assigned to all four signals in the same order used to declare and serialize them.
    /// </summary>
    public override void Identify(IIdentities ids)
    {
      _addItem.Identify(ids);
      _removeItem.Identify(ids);
      _registerExternalPath.Identify(ids);
      _initialized.Identify(ids);
    }


    public override void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectModelStructure (");
      using (printer.IndentCookie())
      {
        printer.Print("addItem = "); _addItem.PrintEx(printer); printer.Println();
        printer.Print("removeItem = "); _removeItem.PrintEx(printer); printer.Println();
        printer.Print("registerExternalPath = "); _registerExternalPath.PrintEx(printer); printer.Println();
        printer.Print("initialized = "); _initialized.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static ProjectModelStructure Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The reads follow the same order as the writes in Write, so inserting a signal in one place
      // means inserting it at the same position in the other.
      var addItem = RdSignal<ProjectModelStructureItem>.Read(ctx, reader);
      var removeItem = RdSignal<int>.Read(ctx, reader);
      var registerExternalPath = RdSignal<string>.Read(ctx, reader);
      // The void signal has its own static serializer because it carries no value type.
      var initialized = RdVoidSignal.Read(ctx, reader);
      var res = new ProjectModelStructure(addItem, removeItem, registerExternalPath, initialized);
      return res;
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectModelStructure value)
    {
      RdSignal<ProjectModelStructureItem>.Write(ctx, writer, value._addItem);
      RdSignal<int>.Write(ctx, writer, value._removeItem);
      RdSignal<string>.Write(ctx, writer, value._registerExternalPath);
      RdVoidSignal.Write(ctx, writer, value._initialized);
    }
  }
}
