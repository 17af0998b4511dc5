/*
 * Groups two reactive properties, one carrying a Request1 and one a Request2, under a single
 * bindable parent, and exposes them through interface-typed getters. Identify passes the identity
 * source to both properties, and Init binds each one to this parent under its own name for the
 * given lifetime. Read and Write serialize the two properties one after the other, isWritable
 * first and then makeWritable.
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
  public class RdFrontendEnsureWritableHandler : RdBindableBase
  {
    [NotNull] private readonly RdProperty<Request1> _isWritable;
    [NotNull] private readonly RdProperty<Request2> _makeWritable;
    [NotNull] public IRdProperty<Request1> IsWritable { get {return _isWritable;} }
    [NotNull] public IRdProperty<Request2> MakeWritable { get {return _makeWritable;} }
    
    /// <summary>
    /// Read uses this constructor to wrap properties that have already been deserialized. A null
    /// argument throws ArgumentNullException naming that parameter, before any field is set.
    /// </summary>
    internal RdFrontendEnsureWritableHandler([NotNull] RdProperty<Request1> isWritable, [NotNull] RdProperty<Request2> makeWritable) 
    {
      if (isWritable == null) throw new ArgumentNullException("isWritable");
      if (makeWritable == null) throw new ArgumentNullException("makeWritable");
      _isWritable = isWritable;
      _makeWritable = makeWritable;
    }
    
    /// <summary>
    /// Starts with two fresh, empty properties that have no value yet.
    /// </summary>
    public RdFrontendEnsureWritableHandler() : this(new RdProperty<Request1>(), new RdProperty<Request2>()) {}
    
    protected override void Init(Lifetime lifetime)
    {
      // Each property is bound with this object as its parent and a fixed name. Changing a name
      // string changes how that property is addressed under this parent.
      _isWritable.Bind(lifetime, this, "isWritable");
      _makeWritable.Bind(lifetime, this, "makeWritable");
    }
    
    public override void Identify(IIdentities ids)
    {
      _isWritable.Identify(ids);
      _makeWritable.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("RdFrontendEnsureWritableHandler (");
      using(printer.IndentCookie()) {
        printer.Print("isWritable = "); _isWritable.PrintEx(printer); printer.Println();
        printer.Print("makeWritable = "); _makeWritable.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static RdFrontendEnsureWritableHandler Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The read order has to mirror Write exactly. Both calls consume from the same reader in
      // sequence, so a swap would hand each property the other's bytes.
      var _isWritable = RdProperty<Request1>.Read(ctx, reader);
      var _makeWritable = RdProperty<Request2>.Read(ctx, reader);
      RdFrontendEnsureWritableHandler res = new RdFrontendEnsureWritableHandler(_isWritable, _makeWritable);
      return res;
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdFrontendEnsureWritableHandler value)
    {
      RdProperty<Request1>.Write(ctx, writer, value._isWritable);
      RdProperty<Request2>.Write(ctx, writer, value._makeWritable);
    }
  }
}
