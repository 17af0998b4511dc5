/*
 * Wraps a single reactive property that carries a Result, following the same pattern of
 * identifying, binding under a name, printing and serializing that the other bindable models use.
 * Only the public constructor sets OptimizeNested on that property. Instances built by Read keep
 * whatever the deserialized property already has.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Rider.Model;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;
namespace JetBrains.Rider.Model
{
  public class Request2 : RdBindableBase
  {
    [NotNull] private readonly RdProperty<Result> _result;
    [NotNull] public IRdProperty<Result> Result { get {return _result;} }
    
    /// <summary>
    /// A null property throws ArgumentNullException rather than being replaced with a default.
    /// </summary>
    internal Request2([NotNull] RdProperty<Result> result) 
    {
      if (result == null) throw new ArgumentNullException("result");
      _result = result;
    }
    
    public Request2() : this(new RdProperty<Result>() { OptimizeNested = true }) {}
    
    protected override void Init(Lifetime lifetime)
    {
      // The property is bound under the name "result", with this object as its parent, for the
      // given lifetime.
      _result.Bind(lifetime, this, "result");
    }
    
    public override void Identify(IIdentities ids)
    {
      _result.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("Request2 (");
      using(printer.IndentCookie()) {
        printer.Print("result = "); _result.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static Request2 Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The only thing serialized is the nested property, so the wire format is exactly that
      // property's format.
      var _result = RdProperty<Result>.Read(ctx, reader);
      Request2 res = new Request2(_result);
      return res;
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Request2 value)
    {
      RdProperty<Result>.Write(ctx, writer, value._result);
    }
  }
}
