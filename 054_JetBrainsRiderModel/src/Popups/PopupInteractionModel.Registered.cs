/*
 * Each class here reads back as a fresh instance and writes no bytes, so a received value holds
 * nothing but its type. The three window contexts derive from RdPopupWindowContextBase and define
 * their own Print, Equals and GetHashCode, so all instances of one class compare equal. The
 * caption and pin-button classes hide their bases' static Read and Write with new, so which
 * serializer runs depends on the type named where it is called. The remaining classes take
 * everything from FieldlessValue.
 */
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

// The values that PopupInteractionModel registers for popup menus, which no file of the program holds: no file
// of this part names their fields, so each carries none and travels as its class name. Captions, buttons and
// window contexts derive from the bases that PopupInteractionModel.Generated.cs holds.
namespace JetBrains.Rider.Model.Popups
{
  public class RdPopupMenuModelItem : FieldlessValue<RdPopupMenuModelItem>
  {
  }

  public class RdDefaultPopupWindowContext : RdPopupWindowContextBase
  {
    public static RdDefaultPopupWindowContext Read(SerializationCtx ctx, UnsafeReader reader) => new RdDefaultPopupWindowContext();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdDefaultPopupWindowContext value)
    {
    }

    /// <summary>
    /// Prints the class name followed by a space and empty parentheses, the same shape
    /// FieldlessValue gives its values.
    /// </summary>
    public void Print(PrettyPrinter printer) => printer.Print("RdDefaultPopupWindowContext ()");

    /// <summary>
    /// Any instance of this class, or of a class derived from it, counts as equal. That is why
    /// every instance hashes to 0, which keeps equality consistent with hashing.
    /// </summary>
    public override bool Equals(object obj) => obj is RdDefaultPopupWindowContext;

    public override int GetHashCode() => 0;
  }

  public class RdMainWindowCenteredPopupWindowContext : RdPopupWindowContextBase
  {
    public static RdMainWindowCenteredPopupWindowContext Read(SerializationCtx ctx, UnsafeReader reader) => new RdMainWindowCenteredPopupWindowContext();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdMainWindowCenteredPopupWindowContext value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdMainWindowCenteredPopupWindowContext ()");

    public override bool Equals(object obj) => obj is RdMainWindowCenteredPopupWindowContext;

    public override int GetHashCode() => 0;
  }

  public class RdGutterMarkPopupWindowContext : RdPopupWindowContextBase
  {
    public static RdGutterMarkPopupWindowContext Read(SerializationCtx ctx, UnsafeReader reader) => new RdGutterMarkPopupWindowContext();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdGutterMarkPopupWindowContext value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdGutterMarkPopupWindowContext ()");

    public override bool Equals(object obj) => obj is RdGutterMarkPopupWindowContext;

    public override int GetHashCode() => 0;
  }

  /// <summary>
  /// The new modifier hides any static Read and Write that RdCaptionModelBase declares rather than
  /// overriding them. Code that calls them through RdCaptionModelBase therefore gets the base
  /// versions, not these; the same holds for the three caption classes below.
  /// </summary>
  public class RdRichTextCaptionModel : RdCaptionModelBase
  {
    public static new RdRichTextCaptionModel Read(SerializationCtx ctx, UnsafeReader reader) => new RdRichTextCaptionModel();

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, RdRichTextCaptionModel value)
    {
    }
  }

  public class RdIconCaptionModel : RdCaptionModelBase
  {
    public static new RdIconCaptionModel Read(SerializationCtx ctx, UnsafeReader reader) => new RdIconCaptionModel();

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, RdIconCaptionModel value)
    {
    }
  }

  public class RdPresentableItemCaptionModel : RdCaptionModelBase
  {
    public static new RdPresentableItemCaptionModel Read(SerializationCtx ctx, UnsafeReader reader) => new RdPresentableItemCaptionModel();

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, RdPresentableItemCaptionModel value)
    {
    }
  }

  public class RdRichTextWithProgressCaptionModel : RdCaptionModelBase
  {
    public static new RdRichTextWithProgressCaptionModel Read(SerializationCtx ctx, UnsafeReader reader) => new RdRichTextWithProgressCaptionModel();

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, RdRichTextWithProgressCaptionModel value)
    {
    }
  }

  /// <summary>
  /// Likewise hides any static Read and Write that RdButtonModel declares. Reading gives a fresh
  /// RdPinButtonModel and writing emits nothing.
  /// </summary>
  public class RdPinButtonModel : RdButtonModel
  {
    public static new RdPinButtonModel Read(SerializationCtx ctx, UnsafeReader reader) => new RdPinButtonModel();

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, RdPinButtonModel value)
    {
    }
  }

  /// <summary>
  /// Like RdPopupMenuModelItem above, this class and those after it take reading, writing, printing
  /// and equality from FieldlessValue.
  /// </summary>
  public class RdToolBarModel : FieldlessValue<RdToolBarModel>
  {
  }

  public class RdFilterModel : FieldlessValue<RdFilterModel>
  {
  }

  public class RdPopupSelection : FieldlessValue<RdPopupSelection>
  {
  }

  public class RdPopupMenuModelItems : FieldlessValue<RdPopupMenuModelItems>
  {
  }

  public class RdExpandSubmenuRequest : FieldlessValue<RdExpandSubmenuRequest>
  {
  }

  public class RdPopupSubmenuModel : FieldlessValue<RdPopupSubmenuModel>
  {
  }
}
