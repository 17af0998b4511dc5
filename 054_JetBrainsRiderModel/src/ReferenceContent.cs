/*
 * Carries one reactive boolean copy property for a reference. The constructor enables
 * OptimizeNested, Init binds the property to this object under the name copy, Identify gives it
 * ids, and Read and Write serialize only that property.
 */
namespace JetBrains.Rider.Model {
  using System;
  using JetBrains.Annotations;
  using JetBrains.DataFlow;
  using JetBrains.Platform.RdFramework;
  using JetBrains.Platform.RdFramework.Base;
  using JetBrains.Platform.RdFramework.Impl;
  using JetBrains.Platform.RdFramework.Util;
  using JetBrains.Util;
  using JetBrains.Util.PersistentMap;
  
  public class ReferenceContent : EditPropertiesSessionContent, IPrintable {
    [NotNull] private readonly RdProperty<bool> _copy;
    
    [NotNull] public IRdProperty<bool> Copy { get {return _copy;} }
    
    internal ReferenceContent(
    [NotNull] RdProperty<bool> copy
    )
    {
      // The public constructor supplies a new RdProperty, while Read supplies a deserialized one.
      if (copy == null) throw new ArgumentNullException("copy");
      _copy = copy;
      
      _copy.OptimizeNested = true;
    }
    
    public ReferenceContent() : this(new RdProperty<bool>())
    {
    }
    
    protected override void Init(Lifetime lifetime)
    {
      _copy.Bind(lifetime, this, "copy");
    }
    
    public override void Identify(IIdentities ids)
    {
      _copy.Identify(ids);
    }

    public override void Print(PrettyPrinter printer)
    {
      printer.Println("ReferenceContent (");
      using (printer.IndentCookie())
      {
        printer.Print("copy = "); _copy.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    /// Renders through Print, so both show the copy field.
    /// </summary>
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    public static ReferenceContent Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // Reads exactly what Write emits, the single property and nothing else, so the two must
      // change together.
      var copy = RdProperty<bool>.Read(ctx, reader);
      return new ReferenceContent(copy);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ReferenceContent value)
    {
      RdProperty<bool>.Write(ctx, writer, value._copy);
    }
  }
}
