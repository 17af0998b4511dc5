/*
 * Defines TextControl, a bindable object grouping a reactive Selection property, two void signals
 * and an endpoint from int to string. Vsink is exposed as a void source and Vsource as a void
 * sink, and the endpoint is a public auto-property with no separate field. The public constructor
 * creates all four parts fresh, and Read takes them from the stream; both go through the internal
 * constructor, which rejects any null. Init binds each part under its own name and Identify gives
 * each an id, in the same order.
 */
using System;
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
// MelbeTra disable CheckNamespace
// MelbeTra disable UnusedParameter.Local

namespace JetBrains.Rider.Model.ExampleModel
{
  public class TextControl : RdBindableBase
  {
    //readonly fields
    [NotNull]
    public IRdProperty<Selection> Selection
    {
      get { return _selection;} 
    }
    
    
    [NotNull]
    public IVoidSource Vsink
    {
      get { return _vsink;} 
    }
    
    
    [NotNull]
    public IVoidSink Vsource
    {
      get { return _vsource;} 
    }
    
    [NotNull] public RdEndpoint<int, string> There1 { get; private set; }
    
    //private fields
    [NotNull] private readonly RdProperty<Selection> _selection;
    [NotNull] private readonly RdVoidSignal _vsink;
    [NotNull] private readonly RdVoidSignal _vsource;
    
    //ctors
    internal TextControl([NotNull] RdProperty<Selection> selection, [NotNull] RdVoidSignal vsink, [NotNull] RdVoidSignal vsource, [NotNull] RdEndpoint<int, string> there1)
    {
      // All four parts are required. Unlike the optional Bar in Baz, none of them may be null.
      if (selection == null) throw new ArgumentNullException("selection");      
      if (vsink == null) throw new ArgumentNullException("vsink");      
      if (vsource == null) throw new ArgumentNullException("vsource");      
      if (there1 == null) throw new ArgumentNullException("there1");
      
      _selection = selection;
      _vsink = vsink;
      _vsource = vsource;
      There1 = there1;
      
    }
    
    public TextControl() : this(
      new RdProperty<Selection>(),
      new RdVoidSignal(),
      new RdVoidSignal(),
      new RdEndpoint<int, string>()
    )
    {
      
    }
    //init
    protected override void Init(Lifetime lifetime)
    {
      _selection.Bind(lifetime, this, "selection");
      // The two signals share one type, so only their bind names tell them apart.
      _vsink.Bind(lifetime, this, "vsink");
      _vsource.Bind(lifetime, this, "vsource");
      // There1 is bound like the others even though it lives in an auto-property rather than a
      // private field.
      There1.Bind(lifetime, this, "there1");
    }
    
    //identify
    public override void Identify(IIdentities ids)
    {
      _selection.Identify(ids);
      _vsink.Identify(ids);
      _vsource.Identify(ids);
      There1.Identify(ids);
    }
    
    //print
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("TextControl (");
      using (printer.IndentCookie())
      {
        printer.Print("selection = "); _selection.PrintEx(printer); printer.Println();
        printer.Print("vsink = "); _vsink.PrintEx(printer); printer.Println();
        printer.Print("vsource = "); _vsource.PrintEx(printer); printer.Println();
        printer.Print("there1 = "); There1.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }    
    override public string ToString()
    {
      // ToString renders the same layout as Print, collapsed onto one line.
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();        
    }
    
    //marshalling
    public static TextControl Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var selection = RdProperty<Selection>.Read(ctx, reader);
      // vsink and vsource have the same wire type, so swapping their order here or in Write would
      // silently exchange them instead of failing.
      var vsink = RdVoidSignal.Read(ctx, reader);
      var vsource = RdVoidSignal.Read(ctx, reader);
      var there1 = RdEndpoint<int, string>.Read(ctx, reader);
      return new TextControl(selection, vsink, vsource, there1);      
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, TextControl value)
    {
      RdProperty<Selection>.Write(ctx, writer, value._selection);      
      RdVoidSignal.Write(ctx, writer, value._vsink);      
      RdVoidSignal.Write(ctx, writer, value._vsource);      
      RdEndpoint<int, string>.Write(ctx, writer, value.There1);      
    }
  }
}
