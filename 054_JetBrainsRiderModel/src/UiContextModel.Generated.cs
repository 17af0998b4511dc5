/*
 * Groups five reactive int properties, named caret, selection, focus, textControl and document,
 * under one bindable parent. There is only an internal constructor, so an instance comes from Read
 * or from code inside this assembly that already has the five properties. Identify, Init, Print,
 * Read and Write all handle the properties in the same order. Read and Write in particular must
 * keep that order, because all five properties share the int type and a mismatch would silently
 * swap values instead of failing.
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
  public class UiContextModel : RdBindableBase
  {
    [NotNull] private readonly RdProperty<int> _caret;
    [NotNull] private readonly RdProperty<int> _selection;
    [NotNull] private readonly RdProperty<int> _focus;
    [NotNull] private readonly RdProperty<int> _textControl;
    [NotNull] private readonly RdProperty<int> _document;
    [NotNull] public IRdProperty<int> Caret { get {return _caret;} }
    [NotNull] public IRdProperty<int> Selection { get {return _selection;} }
    [NotNull] public IRdProperty<int> Focus { get {return _focus;} }
    [NotNull] public IRdProperty<int> TextControl { get {return _textControl;} }
    [NotNull] public IRdProperty<int> Document { get {return _document;} }
    
    /// <summary>
    /// Every argument is null-checked before any assignment, so a failing call never leaves a
    /// half-filled instance.
    /// </summary>
    internal UiContextModel([NotNull] RdProperty<int> caret, [NotNull] RdProperty<int> selection, [NotNull] RdProperty<int> focus, [NotNull] RdProperty<int> textControl, [NotNull] RdProperty<int> document) 
    {
      if (caret == null) throw new ArgumentNullException("caret");
      if (selection == null) throw new ArgumentNullException("selection");
      if (focus == null) throw new ArgumentNullException("focus");
      if (textControl == null) throw new ArgumentNullException("textControl");
      if (document == null) throw new ArgumentNullException("document");
      _caret = caret;
      _selection = selection;
      _focus = focus;
      _textControl = textControl;
      _document = document;
    }
    
    
    protected override void Init(Lifetime lifetime)
    {
      // Each property is bound with this object as its parent, under a fixed name, for the given
      // lifetime. The names match the order used when serializing.
      _caret.Bind(lifetime, this, "caret");
      _selection.Bind(lifetime, this, "selection");
      _focus.Bind(lifetime, this, "focus");
      _textControl.Bind(lifetime, this, "textControl");
      _document.Bind(lifetime, this, "document");
    }
    
    public override void Identify(IIdentities ids)
    {
      // The identity source is passed to each property in declaration order.
      _caret.Identify(ids);
      _selection.Identify(ids);
      _focus.Identify(ids);
      _textControl.Identify(ids);
      _document.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("UiContextModel (");
      using(printer.IndentCookie()) {
        // Prints each property's own state, one per line, inside an indented block.
        printer.Print("caret = "); _caret.PrintEx(printer); printer.Println();
        printer.Print("selection = "); _selection.PrintEx(printer); printer.Println();
        printer.Print("focus = "); _focus.PrintEx(printer); printer.Println();
        printer.Print("textControl = "); _textControl.PrintEx(printer); printer.Println();
        printer.Print("document = "); _document.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static UiContextModel Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The order caret, selection, focus, textControl, document must match Write line for line.
      // Because all five share the int type, swapping two lines here would compile and pass a
      // caret value into selection.
      var _caret = RdProperty<int>.Read(ctx, reader);
      var _selection = RdProperty<int>.Read(ctx, reader);
      var _focus = RdProperty<int>.Read(ctx, reader);
      var _textControl = RdProperty<int>.Read(ctx, reader);
      var _document = RdProperty<int>.Read(ctx, reader);
      UiContextModel res = new UiContextModel(_caret, _selection, _focus, _textControl, _document);
      return res;
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, UiContextModel value)
    {
      // Each property writes its full serialized form, one after another, into the same writer.
      RdProperty<int>.Write(ctx, writer, value._caret);
      RdProperty<int>.Write(ctx, writer, value._selection);
      RdProperty<int>.Write(ctx, writer, value._focus);
      RdProperty<int>.Write(ctx, writer, value._textControl);
      RdProperty<int>.Write(ctx, writer, value._document);
    }
  }
}
