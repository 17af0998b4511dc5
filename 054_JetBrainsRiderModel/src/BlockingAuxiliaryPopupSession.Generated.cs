/*
 * Holds one synchronized map from int keys to popup models as a bindable node of the protocol
 * model. Identify assigns ids to the map and Init binds it under the name "popups" for the given
 * lifetime. Read and Write delegate entirely to RdMap's static serializers. The public constructor
 * starts with a new empty map, and the internal one wraps a map that Read has already restored.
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
  public class BlockingAuxiliaryPopupSession : RdBindableBase
  {
    [NotNull] private readonly RdMap<int, BlockingAuxiliaryPopupModel> _popups;
    /// <summary>
    /// The field stays private and readonly, and outside code reaches the map only through this
    /// view interface.
    /// </summary>
    [NotNull] public IViewableMap<int, BlockingAuxiliaryPopupModel> Popups => _popups;
    internal BlockingAuxiliaryPopupSession([NotNull] RdMap<int, BlockingAuxiliaryPopupModel> popups)
    {
      if (popups == null) throw new System.ArgumentNullException("popups");
      _popups = popups;
    }

    public BlockingAuxiliaryPopupSession() : this(new RdMap<int, BlockingAuxiliaryPopupModel>()) {}

    protected override void Init(Lifetime lifetime)
    {
      // The map is bound under this fixed name as a child of this node and lives only as long as
      // the given lifetime.
      _popups.Bind(lifetime, this, "popups");
    }
    public override void Identify(IIdentities ids)
    {
      _popups.Identify(ids);
    }


    public override void Print(PrettyPrinter printer)
    {
      printer.Println("BlockingAuxiliaryPopupSession (");
      using (printer.IndentCookie())
      {
        printer.Print("popups = "); _popups.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static BlockingAuxiliaryPopupSession Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The whole map is restored by RdMap's own reader and then handed to the internal
      // constructor, which rejects null.
      var popups = RdMap<int, BlockingAuxiliaryPopupModel>.Read(ctx, reader);
      var res = new BlockingAuxiliaryPopupSession(popups);
      return res;
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, BlockingAuxiliaryPopupSession value)
    {
      RdMap<int, BlockingAuxiliaryPopupModel>.Write(ctx, writer, value._popups);
    }
  }
}
