/*
 * Defines Completion, a bindable object whose only state is a reactive map from int keys to bool
 * values, exposed read-only through LookupItems. The public constructor starts with an empty map,
 * while Read wraps a map read from the stream through the internal constructor. Init binds the map
 * under the name "lookupItems" and Identify assigns its id. Write emits only the map, so Read and
 * Write stay symmetric. Print and ToString render the map's contents, with ToString on one line.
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
  public class Completion : RdBindableBase
  {
    //readonly fields
    [NotNull]
    public IViewableMap<int, bool> LookupItems
    {
      get { return _lookupItems;} 
    }
    
    //private fields
    [NotNull] private readonly RdMap<int, bool> _lookupItems;
    
    //ctors
    internal Completion([NotNull] RdMap<int, bool> lookupItems)
    {
      if (lookupItems == null) throw new ArgumentNullException("lookupItems");
      
      _lookupItems = lookupItems;
      
      // OptimizeNested is switched on for every instance, whether made by the public constructor
      // or by Read, since both pass through here.
      _lookupItems.OptimizeNested = true;
    }
    
    public Completion() : this(
      new RdMap<int, bool>()
    )
    {
      
    }
    //init
    protected override void Init(Lifetime lifetime)
    {
      _lookupItems.Bind(lifetime, this, "lookupItems");
    }
    
    //identify
    public override void Identify(IIdentities ids)
    {
      _lookupItems.Identify(ids);
    }
    
    //print
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("Completion (");
      using (printer.IndentCookie())
      {
        printer.Print("lookupItems = "); _lookupItems.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }    
    override public string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();        
    }
    
    //marshalling
    public static Completion Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var lookupItems = RdMap<int, bool>.Read(ctx, reader);
      return new Completion(lookupItems);      
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Completion value)
    {
      RdMap<int, bool>.Write(ctx, writer, value._lookupItems);      
    }
  }
}
