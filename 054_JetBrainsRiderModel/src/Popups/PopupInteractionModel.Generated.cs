/*
 * Defines the protocol model for popup windows: a root component that holds a map of popup menus
 * keyed by int, plus abstract bases for buttons, captions and popup window contexts. The protocol
 * constructor builds the map, registers serializers for the popup types with the protocol, then
 * binds the model under its type name. After binding, Init attaches the map as the child "popups",
 * and Identify gives the map its ids. Print and ToString render the map's contents. The abstract
 * bases do their reading and writing through Polymorphic, which works with the serializers
 * registered in Register.
 */
using System;

namespace JetBrains.Rider.Model.Popups {
  /// <summary>
  /// <p>Model that controls popup windows</p>
  /// </summary>
  [JetBrains.Application.ShellComponent]
  public class PopupInteractionModel : JetBrains.Platform.RdFramework.Base.RdBindableBase {
    
    /// <summary>
    /// Accepts a map that was built elsewhere and throws ArgumentNullException if it is null. The
    /// protocol constructor chains here with a map it creates itself.
    /// </summary>
    public PopupInteractionModel([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdMap<int, RdPopupMenuModel> popups) {
      if (popups == null) throw new System.ArgumentNullException("popups");
      _Popups = popups;
    }
    /// <summary>
    /// Registers Read/Write pairs for sixteen popup types on the given serializers, including the
    /// concrete caption, context, button, toolbar and menu types. The protocol constructor calls
    /// this before Bind.
    /// </summary>
    private void Register(JetBrains.Platform.RdFramework.ISerializers serializers) {
      serializers.Register<JetBrains.Rider.Model.Popups.RdPopupMenuModelItem>(JetBrains.Rider.Model.Popups.RdPopupMenuModelItem.Read, JetBrains.Rider.Model.Popups.RdPopupMenuModelItem.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdDefaultPopupWindowContext>(JetBrains.Rider.Model.Popups.RdDefaultPopupWindowContext.Read, JetBrains.Rider.Model.Popups.RdDefaultPopupWindowContext.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdMainWindowCenteredPopupWindowContext>(JetBrains.Rider.Model.Popups.RdMainWindowCenteredPopupWindowContext.Read, JetBrains.Rider.Model.Popups.RdMainWindowCenteredPopupWindowContext.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdGutterMarkPopupWindowContext>(JetBrains.Rider.Model.Popups.RdGutterMarkPopupWindowContext.Read, JetBrains.Rider.Model.Popups.RdGutterMarkPopupWindowContext.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdRichTextCaptionModel>(JetBrains.Rider.Model.Popups.RdRichTextCaptionModel.Read, JetBrains.Rider.Model.Popups.RdRichTextCaptionModel.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdIconCaptionModel>(JetBrains.Rider.Model.Popups.RdIconCaptionModel.Read, JetBrains.Rider.Model.Popups.RdIconCaptionModel.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdPresentableItemCaptionModel>(JetBrains.Rider.Model.Popups.RdPresentableItemCaptionModel.Read, JetBrains.Rider.Model.Popups.RdPresentableItemCaptionModel.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdRichTextWithProgressCaptionModel>(JetBrains.Rider.Model.Popups.RdRichTextWithProgressCaptionModel.Read, JetBrains.Rider.Model.Popups.RdRichTextWithProgressCaptionModel.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdPinButtonModel>(JetBrains.Rider.Model.Popups.RdPinButtonModel.Read, JetBrains.Rider.Model.Popups.RdPinButtonModel.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdToolBarModel>(JetBrains.Rider.Model.Popups.RdToolBarModel.Read, JetBrains.Rider.Model.Popups.RdToolBarModel.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdFilterModel>(JetBrains.Rider.Model.Popups.RdFilterModel.Read, JetBrains.Rider.Model.Popups.RdFilterModel.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdPopupSelection>(JetBrains.Rider.Model.Popups.RdPopupSelection.Read, JetBrains.Rider.Model.Popups.RdPopupSelection.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdPopupMenuModelItems>(JetBrains.Rider.Model.Popups.RdPopupMenuModelItems.Read, JetBrains.Rider.Model.Popups.RdPopupMenuModelItems.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdExpandSubmenuRequest>(JetBrains.Rider.Model.Popups.RdExpandSubmenuRequest.Read, JetBrains.Rider.Model.Popups.RdExpandSubmenuRequest.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdPopupSubmenuModel>(JetBrains.Rider.Model.Popups.RdPopupSubmenuModel.Read, JetBrains.Rider.Model.Popups.RdPopupSubmenuModel.Write);
      serializers.Register<JetBrains.Rider.Model.Popups.RdPopupMenuModel>(JetBrains.Rider.Model.Popups.RdPopupMenuModel.Read, JetBrains.Rider.Model.Popups.RdPopupMenuModel.Write);
    }
    
    /// <summary>
    /// Creates the map with int key serializers and RdPopupMenuModel value serializers, and marks
    /// it static with the fixed id 1019 through RdReactiveEx.Static. It then registers serializers
    /// on the protocol and only after that binds, using the runtime type name as the model's name.
    /// </summary>
    public PopupInteractionModel(JetBrains.Lifetimes.Lifetime lifetime, JetBrains.Platform.RdFramework.IProtocol protocol) : this(JetBrains.Platform.RdFramework.Base.RdReactiveEx.Static(new JetBrains.Platform.RdFramework.Impl.RdMap<int, RdPopupMenuModel>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Rider.Model.Popups.RdPopupMenuModel.Read, JetBrains.Rider.Model.Popups.RdPopupMenuModel.Write), 1019)) {
      Register(protocol.Serializers);
      Bind(lifetime, protocol, GetType().Name);
    }
    
    /// <summary>
    /// Backing store for Popups. The property returns this same map instance, typed as
    /// IViewableMap.
    /// </summary>
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdMap<int, RdPopupMenuModel> _Popups;
    
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IViewableMap<int, RdPopupMenuModel> Popups {
      get {return _Popups;}
    }
    
    /// <summary>
    /// Runs when the model is bound. It binds the map with this model as parent under the name
    /// "popups", for the given lifetime.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime) {
      _Popups.BindEx(lifetime, this, "popups");
    }
    
    /// <summary>
    /// The model only passes the identities on to its map, so the map is the single member that
    /// receives ids here.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids) {
      _Popups.IdentifyEx(ids);
    }
    
    /// <summary>
    /// Writes a multi-line block: a "PopupInteractionModel (" header line, then an indented "popups
    /// = " line with the map's contents, then a closing parenthesis.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("PopupInteractionModel (");
      using (printer.IndentCookie()) {
        printer.Print("popups = "); _Popups.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    /// Reuses Print with a SingleLinePrettyPrinter, so the string holds the same content as Print
    /// on one line.
    /// </summary>
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
  
  /// <summary>
  /// Abstract base for buttons. The static Read and Write use new to hide members inherited from
  /// RdBindableBase, and they delegate to Polymorphic for RdButtonModel.
  /// </summary>
  public abstract class RdButtonModel : JetBrains.Platform.RdFramework.Base.RdBindableBase {
    protected RdButtonModel() {
    }
    public static new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Popups.RdButtonModel> Read = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.Popups.RdButtonModel>.Read;
    
    public static new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Popups.RdButtonModel> Write = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.Popups.RdButtonModel>.Write;
  }
  
  /// <summary>
  /// Abstract base for caption models, such as the rich text, icon, presentable item and progress
  /// captions registered above. Its serialization goes through Polymorphic in the same way as
  /// RdButtonModel.
  /// </summary>
  public abstract class RdCaptionModelBase : JetBrains.Platform.RdFramework.Base.RdBindableBase {
    protected RdCaptionModelBase() {
    }
    public static new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Popups.RdCaptionModelBase> Read = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.Popups.RdCaptionModelBase>.Read;
    
    public static new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Popups.RdCaptionModelBase> Write = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.Popups.RdCaptionModelBase>.Write;
  }
  
  /// <summary>
  /// Abstract base for popup window contexts, such as the default, main-window-centered and gutter
  /// mark contexts. It does not derive from RdBindableBase, so its Read and Write hide nothing and
  /// carry no new modifier.
  /// </summary>
  public abstract class RdPopupWindowContextBase {
    protected RdPopupWindowContextBase() {
    }
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Popups.RdPopupWindowContextBase> Read = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.Popups.RdPopupWindowContextBase>.Read;
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Popups.RdPopupWindowContextBase> Write = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.Popups.RdPopupWindowContextBase>.Write;
  }
}
