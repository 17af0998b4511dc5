/*
 * Represents one request to inspect a runtime at a path. It pairs an immutable RuntimeDiscoverArgs
 * with an inner reactive property of DiscoverRuntimeResult that is bound as a child of this
 * object. The public constructor builds the inner property, while Read rebuilds both parts from
 * the wire through the internal constructor. Only the inner property takes part in Init and
 * Identify; the args travel as plain data.
 */
using System;
using JetBrains.Util.PersistentMap;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.DataFlow;
using JetBrains.Util;
using JetBrains.Annotations;
using JetBrains.Application;



namespace JetBrains.Rider.Model
{
  public class RuntimeFromPathDiscoverEvent : RdBindableBase
  {
    [NotNull] public RuntimeDiscoverArgs DiscoverArgs { get; private set;}
    
    [NotNull] private readonly RdProperty<DiscoverRuntimeResult>  _completed;
    [NotNull] public IRdProperty<DiscoverRuntimeResult>  Completed { get {return _completed;} }
    
    /// <summary>
    /// Internal so that Read can hand in the property it deserialized instead of a new one.
    /// </summary>
    internal RuntimeFromPathDiscoverEvent(
  [NotNull] RuntimeDiscoverArgs discoverArgs, 
  [NotNull] RdProperty<DiscoverRuntimeResult> completed
  )
    {
      if (discoverArgs == null) throw new System.ArgumentNullException("discoverArgs");
      if (completed == null) throw new System.ArgumentNullException("completed");
      
      DiscoverArgs = discoverArgs;
      _completed = completed;
    }
    
    /// <summary>
    /// Starts with a fresh property that has OptimizeNested set. The args are not checked before
    /// delegating, but the internal constructor rejects null.
    /// </summary>
    public RuntimeFromPathDiscoverEvent(RuntimeDiscoverArgs discoverArgs) : this(discoverArgs, new RdProperty<DiscoverRuntimeResult>() {OptimizeNested = true}) {}
    
    protected override void Init(Lifetime lifetime)
    {
      // Binds the inner property under the name completed, as a child of this event.
      _completed.Bind(lifetime, this, "completed");
    }
    
    public override void Identify(IIdentities ids)
    {
      _completed.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("RuntimeFromPathDiscoverEvent (");
      using(printer.IndentCookie())
      {
        printer.Print("discoverArgs = "); DiscoverArgs.PrintEx(printer); printer.Println();
        printer.Print("completed = "); _completed.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public static RuntimeFromPathDiscoverEvent Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The args are read first and the property second, matching the order Write uses.
      var _discoverArgs = RuntimeDiscoverArgs.Read(ctx, reader);
      var _completed = RdProperty<DiscoverRuntimeResult>.Read(ctx, reader);
      return new RuntimeFromPathDiscoverEvent(_discoverArgs, _completed);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RuntimeFromPathDiscoverEvent value)
    {
      RuntimeDiscoverArgs.Write(ctx, writer, value.DiscoverArgs);
      RdProperty<DiscoverRuntimeResult>.Write(ctx, writer, value._completed);
    }
    
  }
}
