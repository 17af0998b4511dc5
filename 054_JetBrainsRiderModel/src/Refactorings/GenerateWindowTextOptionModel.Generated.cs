/*
 * Adds a reactive string value to a generate window option, while the label stays in the base
 * option type. The public constructor creates a fresh string property. Read rebuilds the option
 * through the private constructor with the property decoded from the stream. Write sends the
 * property first and the label second, the same order Read uses. Once bound, Init attaches the
 * value under the name "value", so changes to the text can be seen by both sides.
 */
using System;


namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  ///<p>Represents order text box option.</p>
  ///</summary>
  public class GenerateWindowTextOptionModel : JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel
  {
    /// <summary>
    /// Reads and writes with the string serializers given in the public constructor; Read passes
    /// the same pair when decoding.
    /// </summary>
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<string> _Value;
    
    /// <summary>
    /// <p>Value of the text box</p>
    /// </summary>
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdProperty<string> Value { get { return _Value; } }
    
    /// <summary>
    /// Throws ArgumentNullException if the property is null; the label goes to the base
    /// constructor. OptimizeNested is set on the property whichever way it was made.
    /// </summary>
    private GenerateWindowTextOptionModel([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<string> value, [JetBrains.Annotations.NotNull] string label) : base (label)
    {
      if (value == null) throw new System.ArgumentNullException("value");
      _Value = value;
      value.OptimizeNested = true; 
    }
    
    /// <summary>
    /// Creates an unbound property, so the value is empty until something sets it.
    /// </summary>
    public GenerateWindowTextOptionModel([JetBrains.Annotations.NotNull] string label) : this(new JetBrains.Platform.RdFramework.Impl.RdProperty<string>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString), label){}
    /// <summary>
    /// Only the value is bound; the label is a plain string held by the base.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      _Value.BindEx(lifetime, this, "value");
    }
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      _Value.IdentifyEx(ids);
    }
    
    
    /// <summary>
    /// Prints the value before the label, the same order as the stream.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("GenerateWindowTextOptionModel (");
      using (printer.IndentCookie())
      {
        printer.Print("value = ");
        _Value.PrintEx(printer);
        printer.Println();
        printer.Print("label = ");
        Label.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Refactorings.GenerateWindowTextOptionModel> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Refactorings.GenerateWindowTextOptionModel>(
      (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
      {
        // The property must be read before the label, because Write sends it first.
        var _Value = JetBrains.Platform.RdFramework.Impl.RdProperty<string>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
        var _Label = reader.ReadString();
        return new GenerateWindowTextOptionModel(_Value,_Label);
      });
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Refactorings.GenerateWindowTextOptionModel> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Refactorings.GenerateWindowTextOptionModel>(
      (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, JetBrains.Rider.Model.Refactorings.GenerateWindowTextOptionModel value) =>
      {
        // Writes the whole property, then the label; keep this order matched with Read.
        JetBrains.Platform.RdFramework.Impl.RdProperty<string>.Write(ctx, writer, value._Value);
        writer.Write(value.Label);
      });
    
    
    
  }
}
