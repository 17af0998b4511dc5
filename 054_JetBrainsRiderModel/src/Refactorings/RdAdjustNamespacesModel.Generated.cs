/*
 * A refactoring page that adds a list of AdjustNamespacesModelElement items to the AbstractPage
 * title, description, boolean property and validation signal. Callers use the public constructor,
 * which creates a fresh property and signal. The static Read delegate instead rebuilds all five
 * parts from the wire and passes them to the private constructor. Init and Identify both visit the
 * list, the property and the signal in the same order. Write emits the fields in exactly the order
 * Read consumes them.
 */
namespace JetBrains.Rider.Model.Refactorings
{
  public class AdjustNamespacesModel : AbstractPage
  {
    /// <summary>
    /// Set only by the constructor and never null after it. It is a plain List, so the list
    /// delegates below write and read the whole list as one value.
    /// </summary>
    [JetBrains.Annotations.NotNull]    public System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement> Elements {get; private set;}

    /// <summary>
    /// Private, so the only path that supplies an existing property and signal is Read, which
    /// passes the deserialized ones.
    /// </summary>
    private AdjustNamespacesModel([JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement> elements, [JetBrains.Annotations.NotNull] string title, [JetBrains.Annotations.NotNull] string description, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> continueEnabled, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Refactorings.ValidationResult> validationResult) : base(title, description, continueEnabled, validationResult)
    {
      if (elements == null) throw new System.ArgumentNullException("elements");
      Elements = elements;
    }
    
    /// <summary>
    /// The property gets the boolean serializers and the signal gets the ValidationResult ones.
    /// Read below passes the same serializers, and the two sets must agree for values to
    /// round-trip.
    /// </summary>
    public AdjustNamespacesModel([JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement> elements, [JetBrains.Annotations.NotNull] string title, [JetBrains.Annotations.NotNull] string description) : this(elements, title, description, new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool), new JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Refactorings.ValidationResult>(JetBrains.Rider.Model.Refactorings.ValidationResult.Read, JetBrains.Rider.Model.Refactorings.ValidationResult.Write)) {}
    
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      // Each name string labels a child under this page. Title and Description are plain strings
      // and take no part in binding.
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(Elements, lifetime, this, "elements");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_ContinueEnabled, lifetime, this, "continueEnabled");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_ValidationResult, lifetime, this, "validationResult");
    }
    
    /// <summary>
    /// Visits the same three children as Init, in the same order. The two strings are neither bound
    /// nor identified.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(Elements, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_ContinueEnabled, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_ValidationResult, ids);
    }
    
    public override string ToString()
    {
      // ToString reuses Print with a single-line printer, so both outputs list the same five
      // fields.
      JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("AdjustNamespacesModel (");
      // Everything printed inside the cookie is indented one level. The closing parenthesis is
      // printed after the cookie is disposed, back at the outer level.
      using (printer.IndentCookie())
      {
        printer.Print("elements = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Elements, printer); printer.Println();
        printer.Print("title = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Title, printer); printer.Println();
        printer.Print("description = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Description, printer); printer.Println();
        printer.Print("continueEnabled = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_ContinueEnabled, printer); printer.Println();
        printer.Print("validationResult = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_ValidationResult, printer); printer.Println();
      }
      printer.Print(")");
    }
    #pragma warning disable 1591
    
    /// <summary>
    /// Built once from the element Read delegate, this reads a whole List of elements.
    /// WriteAdjustNamespacesModelElementList below is its counterpart for writing.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement>> ReadAdjustNamespacesModelElementList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement>(JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement.Read);
    /// <summary>
    /// Reads elements, title, description, property and signal in that order, mirroring Write
    /// below. The property and signal come off the wire with the same serializers the public
    /// constructor uses. They go to the private constructor, so the rebuilt page keeps them instead
    /// of creating new ones.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModel> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<AdjustNamespacesModel>(
        (ctx, reader) =>
        {
          System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement> _Elements = ReadAdjustNamespacesModelElementList(ctx, reader);
          System.String _Title = reader.ReadString();
          System.String _Description = reader.ReadString();
          JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> _continueEnabled = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
          JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Refactorings.ValidationResult> _validationResult = JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Refactorings.ValidationResult>.Read(ctx, reader, JetBrains.Rider.Model.Refactorings.ValidationResult.Read, JetBrains.Rider.Model.Refactorings.ValidationResult.Write);
          return new AdjustNamespacesModel(_Elements, _Title, _Description, _continueEnabled, _validationResult);
        }
      );
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement>> WriteAdjustNamespacesModelElementList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement>(JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement.Write);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModel> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<AdjustNamespacesModel>(
        (ctx, writer, value) =>
        {
          // This order must match Read field for field. Swapping the title and description writes,
          // for example, would make Read put the title text into Description and the description
          // text into Title.
          WriteAdjustNamespacesModelElementList(ctx, writer, value.Elements);
          writer.Write(value.Title);
          writer.Write(value.Description);
          JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Write(ctx, writer, value._ContinueEnabled);
          JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Refactorings.ValidationResult>.Write(ctx, writer, value._ValidationResult);
        }
      );
    #pragma warning restore 1591
  }
}
