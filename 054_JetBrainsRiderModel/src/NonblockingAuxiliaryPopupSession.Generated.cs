/*
 * Holds at most one popup model in a synchronized property that serves as a bindable node of the
 * protocol model. Identify assigns the property its ids and Init binds it under the name "popup"
 * for the given lifetime. Read and Write hand serialization over to RdProperty's static methods.
 * The public constructor creates a new property, and the internal one wraps a property that Read
 * has already restored.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Rider.Model;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.RdFramework;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;


namespace JetBrains.Rider.Model
{
  public class NonblockingAuxiliaryPopupSession : RdBindableBase
  {
    [NotNull] private readonly RdProperty<NonblockingAuxiliaryPopupModel> _popup;
    /// <summary>
    /// Callers get the property's interface instead of the concrete field, and can read, set and
    /// observe the single popup through it.
    /// </summary>
    [NotNull] public IRdProperty<NonblockingAuxiliaryPopupModel> Popup => _popup;
    internal NonblockingAuxiliaryPopupSession([NotNull] RdProperty<NonblockingAuxiliaryPopupModel> popup)
    {
      if (popup == null) throw new System.ArgumentNullException("popup");
      _popup = popup;
    }

    public NonblockingAuxiliaryPopupSession() : this(new RdProperty<NonblockingAuxiliaryPopupModel>()) {}

    protected override void Init(Lifetime lifetime)
    {
      // The property lives under this fixed name as a child of this node, and the binding ends
      // with the given lifetime.
      _popup.Bind(lifetime, this, "popup");
    }
    public override void Identify(IIdentities ids)
    {
      _popup.Identify(ids);
    }


    public override void Print(PrettyPrinter printer)
    {
      printer.Println("NonblockingAuxiliaryPopupSession (");
      using (printer.IndentCookie())
      {
        printer.Print("popup = "); _popup.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static NonblockingAuxiliaryPopupSession Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // RdProperty's own reader restores the property, and the internal constructor then wraps it.
      var popup = RdProperty<NonblockingAuxiliaryPopupModel>.Read(ctx, reader);
      var res = new NonblockingAuxiliaryPopupSession(popup);
      return res;
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, NonblockingAuxiliaryPopupSession value)
    {
      RdProperty<NonblockingAuxiliaryPopupModel>.Write(ctx, writer, value._popup);
    }
  }
}
