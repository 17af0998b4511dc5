/*
 * UiContextModel holds five int properties for the rd protocol: caret, selection, focus, text
 * control and document. The protocol constructor builds each property with int serializers and a
 * fixed static id, registers the ContextKey enum and the ContextPair serializers, then binds the
 * model under its type name. Init binds each property as a child under a lowercase name, and
 * Identify hands out their ids. Print lists the properties inside an indented block, and ToString
 * gives the same output on one line.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Rider.Model.UiContext
{
  [ShellComponentAttribute]
  public class UiContextModel : RdBindableBase
  {
    [NotNull] private readonly RdProperty<int> _Caret;
    [NotNull] public IRdProperty<int> Caret { get { return _Caret; } }
    
    [NotNull] private readonly RdProperty<int> _Selection;
    [NotNull] public IRdProperty<int> Selection { get { return _Selection; } }
    
    [NotNull] private readonly RdProperty<int> _Focus;
    [NotNull] public IRdProperty<int> Focus { get { return _Focus; } }
    
    [NotNull] private readonly RdProperty<int> _TextControl;
    [NotNull] public IRdProperty<int> TextControl { get { return _TextControl; } }
    
    [NotNull] private readonly RdProperty<int> _Document;
    [NotNull] public IRdProperty<int> Document { get { return _Document; } }

    /// <summary>
    /// Every argument is checked for null before any field is set. A failing call therefore throws
    /// ArgumentNullException naming the first null parameter in order, and leaves no field
    /// assigned.
    /// </summary>
    public UiContextModel([NotNull] RdProperty<int> caret, [NotNull] RdProperty<int> selection, [NotNull] RdProperty<int> focus, [NotNull] RdProperty<int> textControl, [NotNull] RdProperty<int> document)
    {
      if (caret == null) throw new System.ArgumentNullException("caret");
      if (selection == null) throw new System.ArgumentNullException("selection");
      if (focus == null) throw new System.ArgumentNullException("focus");
      if (textControl == null) throw new System.ArgumentNullException("textControl");
      if (document == null) throw new System.ArgumentNullException("document");
      
      _Caret = caret;
      
      _Selection = selection;
      
      _Focus = focus;
      
      _TextControl = textControl;
      
      _Document = document;

      caret.OptimizeNested = true;
      selection.OptimizeNested = true;
      focus.OptimizeNested = true;
      textControl.OptimizeNested = true;
      document.OptimizeNested = true;
    }

    /// <summary>
    /// Adds the ContextKey enum and the ContextPair read and write delegates to the protocol's
    /// serializer set. The constructor runs this before Bind.
    /// </summary>
    private void Register(ISerializers serializers)
    {
      serializers.RegisterEnum<ContextKey>();
      serializers.Register(ContextPair.Read, ContextPair.Write);
    }
    
    /// <summary>
    /// The properties take ids 1057 to 1061 in parameter order, caret first and document last.
    /// Serializers are registered before Bind. The model's name is GetType().Name, so this class
    /// binds as "UiContextModel" while a subclass would bind under its own name.
    /// </summary>
    public UiContextModel(Lifetime lifetime, IProtocol protocol) : this(
      new RdProperty<int>(Serializers.ReadInt, Serializers.WriteInt).Static(1057),
      new RdProperty<int>(Serializers.ReadInt, Serializers.WriteInt).Static(1058),
      new RdProperty<int>(Serializers.ReadInt, Serializers.WriteInt).Static(1059),
      new RdProperty<int>(Serializers.ReadInt, Serializers.WriteInt).Static(1060),
      new RdProperty<int>(Serializers.ReadInt, Serializers.WriteInt).Static(1061)
    )
    {
      Register(protocol.Serializers);
      
      Bind(lifetime, protocol, GetType().Name);
    }
    
    /// <summary>
    /// Binds each property with the model's lifetime and this model as parent, naming them caret,
    /// selection, focus, textControl and document.
    /// </summary>
    protected override void Init(Lifetime lifetime)
    {
      _Caret.BindEx(lifetime, this, "caret");
      _Selection.BindEx(lifetime, this, "selection");
      _Focus.BindEx(lifetime, this, "focus");
      _TextControl.BindEx(lifetime, this, "textControl");
      _Document.BindEx(lifetime, this, "document");
    }
    
    /// <summary>
    /// Calls IdentifyEx on the five properties in the same fixed order used everywhere else in the
    /// class.
    /// </summary>
    public override void Identify(IIdentities ids)
    {
      _Caret.IdentifyEx(ids);
      _Selection.IdentifyEx(ids);
      _Focus.IdentifyEx(ids);
      _TextControl.IdentifyEx(ids);
      _Document.IdentifyEx(ids);
    }
    
    /// <summary>
    /// Each property's line is written inside an indent cookie scope that ends before the closing
    /// parenthesis is printed.
    /// </summary>
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("UiContextModel (");
      using (printer.IndentCookie())
      {
        printer.Print("caret = "); _Caret.PrintEx(printer); printer.Println();
        printer.Print("selection = "); _Selection.PrintEx(printer); printer.Println();
        printer.Print("focus = "); _Focus.PrintEx(printer); printer.Println();
        printer.Print("textControl = "); _TextControl.PrintEx(printer); printer.Println();
        printer.Print("document = "); _Document.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    /// Uses a SingleLinePrettyPrinter, so the output of Print ends up on one line.
    /// </summary>
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
}
