/*
 * Represents one request to list the system's runtimes. It holds no arguments, only an inner
 * reactive property of DiscoverRuntimesResult that is bound as a child of this object. The public
 * constructor creates that property, while Read rebuilds it from the wire and passes it to the
 * internal constructor. Write sends only the property.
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
  public class SystemRuntimesDiscoverEvent : RdBindableBase
  {
    [NotNull] private readonly RdProperty<DiscoverRuntimesResult>  _completed;
    [NotNull] public IRdProperty<DiscoverRuntimesResult>  Completed { get {return _completed;} }
    
    /// <summary>
    /// Internal so that Read can supply the property it deserialized.
    /// </summary>
    internal SystemRuntimesDiscoverEvent([NotNull] RdProperty<DiscoverRuntimesResult> completed)
    {
      if (completed == null) throw new System.ArgumentNullException("completed");
      
      _completed = completed;
    }
    
    /// <summary>
    /// The fresh property has OptimizeNested set before this object stores it.
    /// </summary>
    public SystemRuntimesDiscoverEvent() : this(new RdProperty<DiscoverRuntimesResult>() {OptimizeNested = true}) {}
    
    protected override void Init(Lifetime lifetime)
    {
      // Binds the inner property under the name completed, as a child of this event; Identify
      // below assigns its ids.
      _completed.Bind(lifetime, this, "completed");
    }
    
    public override void Identify(IIdentities ids)
    {
      _completed.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("SystemRuntimesDiscoverEvent (");
      using(printer.IndentCookie())
      {
        printer.Print("completed = "); _completed.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public static SystemRuntimesDiscoverEvent Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var _completed = RdProperty<DiscoverRuntimesResult>.Read(ctx, reader);
      return new SystemRuntimesDiscoverEvent(_completed);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SystemRuntimesDiscoverEvent value)
    {
      RdProperty<DiscoverRuntimesResult>.Write(ctx, writer, value._completed);
    }
    
  }
}
