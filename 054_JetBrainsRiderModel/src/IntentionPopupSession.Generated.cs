/*
 * Describes one intention popup in four parts: a reactive map of items keyed by int, a signal
 * carrying status updates, a task handler that takes an int and answers with a bool, and a plain
 * data-context value. The reactive parts are either created fresh by the public constructor or
 * restored by Read and passed to the internal constructor. Write and Read handle all four parts in
 * the same fixed order. After the session is attached, Identify assigns ids to the three reactive
 * parts and Init binds each under its own name for the given lifetime, while the data context is
 * only serialized and printed.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Tasks.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p><code>
  /// class IntentionPopupSession {<br/>
  ///   items: Map&lt;Int32, JetPopupModelItem&gt; = hashMap&lt;Int32, JetPopupModelItem&gt;().nested { optimizeNested = true }<br/>
  ///   status: Signal&lt;ModelStatus&gt;<br/>
  ///   executeItem: Task&lt;Int32, Boolean&gt;<br/>
  ///   dataContext: DataContextModel no_ext<br/>
  /// }<br/>
  /// </code></p>
  /// </summary>
  public class IntentionPopupSession : RdBindableBase
  {
    /// <summary>
    /// The public constructor creates this map with OptimizeNested set, as the model description
    /// requires for items.
    /// </summary>
    [NotNull] private readonly RdMap<int, JetPopupModelItem> _items;
    [NotNull] private readonly RdSignal<ModelStatus> _status;
    /// <summary>
    /// Exposed through ExecuteItem as IRdTaskHandler&lt;int, bool&gt;, which hides the
    /// RdEmptyTaskStatus type argument.
    /// </summary>
    [NotNull] private readonly RdTaskHandler<int, RdEmptyTaskStatus, bool> _executeItem;
    [NotNull]
    public IViewableMap<int, JetPopupModelItem> Items
    {
      get { return _items; }
    }
    
    [NotNull]
    public ISource<ModelStatus> Status
    {
      get { return _status; }
    }
    
    [NotNull]
    public IRdTaskHandler<int, bool> ExecuteItem
    {
      get { return _executeItem; }
    }
    
    [NotNull]
    public DataContextModel DataContext { get; private set; }
 
    
    /// <summary>
    /// Takes already-built reactive parts so Read can reuse the ones it deserialized; any null
    /// argument throws ArgumentNullException.
    /// </summary>
    internal IntentionPopupSession ([NotNull] RdMap<int, JetPopupModelItem> items, [NotNull] RdSignal<ModelStatus> status, [NotNull] RdTaskHandler<int, RdEmptyTaskStatus, bool> executeItem, [NotNull] DataContextModel dataContext) 
    {
      if (items == null) throw new ArgumentNullException("items");
      if (status == null) throw new ArgumentNullException("status");
      if (executeItem == null) throw new ArgumentNullException("executeItem");
      if (dataContext == null) throw new ArgumentNullException("dataContext");
      _items = items;
      _status = status;
      _executeItem = executeItem;
      DataContext = dataContext;
    }
    /// <summary>
    /// Starts with an empty items map, a new signal and a new task handler; only the data context
    /// comes from the caller.
    /// </summary>
    public IntentionPopupSession (DataContextModel dataContext) : this(new RdMap<int, JetPopupModelItem>() {OptimizeNested = true}, new RdSignal<ModelStatus>(), new RdTaskHandler<int, RdEmptyTaskStatus, bool>(), dataContext)
    {
    }
    #region Serializer
    
    public static IntentionPopupSession Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // These four reads mirror the four writes in Write, and reordering either side would misread
      // the stream because fields carry no tags.
      var items = RdMap<int, JetPopupModelItem>.Read(ctx, reader);
      var status = RdSignal<ModelStatus>.Read(ctx, reader);
      var executeItem = RdTaskHandler<int, RdEmptyTaskStatus, bool>.Read(ctx, reader);
      var dataContext = DataContextModel.Read(ctx, reader);
      return new IntentionPopupSession(items, status, executeItem, dataContext);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IntentionPopupSession value)
    {
      RdMap<int, JetPopupModelItem>.Write(ctx, writer, value._items);
      RdSignal<ModelStatus>.Write(ctx, writer, value._status);
      RdTaskHandler<int, RdEmptyTaskStatus, bool>.Write(ctx, writer, value._executeItem);
      DataContextModel.Write(ctx, writer, value.DataContext);
    }
    #endregion
    
    
    //IPrintable
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("IntentionPopupSession (");
      using (printer.IndentCookie())
      {
        printer.Print("items = "); _items.PrintEx(printer);
        printer.Println();
        printer.Print("status = "); _status.PrintEx(printer);
        printer.Println();
        printer.Print("executeItem = "); _executeItem.PrintEx(printer);
        printer.Println();
        printer.Print("dataContext = "); DataContext.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    
    
    protected override void Init(Lifetime lifetime)
    {
      // The three reactive parts are bound under distinct names; DataContext gets no binding
      // because it is a plain value.
      _items.Bind(lifetime, this, "items");
      _status.Bind(lifetime, this, "status");
      _executeItem.Bind(lifetime, this, "executeItem");
    }
    
    public override void Identify(IIdentities ids)
    {
      _items.Identify(ids);
      _status.Identify(ids);
      _executeItem.Identify(ids);
    }
  }
}
