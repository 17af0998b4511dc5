/*
 * Describes a popup action for a span of text: start and end offsets, a caption, an optional icon,
 * a list of UI context pairs and the text control it belongs to. Instances cannot change after
 * construction and compare by value. Equals and GetHashCode cover the same six fields, so equal
 * models hash alike. Print gives a readable dump that ToString reuses on a single line. The static
 * Read and Write delegates move the fields in one fixed order that both ends must share.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Rider.Model
{
  public  class PopupActionModel : IPrintable, System.IEquatable<PopupActionModel>
  {
    /// <summary>
    /// Caption, timestamps and text control are required and throw ArgumentNullException when null,
    /// while icon may be null. The offsets are stored as given, with no comparison between them.
    /// </summary>
    public PopupActionModel(System.Int32 startOffset, System.Int32 endOffset, [NotNull] System.String caption, [CanBeNull] JetBrains.Rider.Model.Icon icon, [NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.UiContext.ContextPair> timestamps, [NotNull] JetBrains.Rider.Model.TextControlId textControlId)
    {
      if (caption == null) throw new System.ArgumentNullException("caption");
      if (timestamps == null) throw new System.ArgumentNullException("timestamps");
      if (textControlId == null) throw new System.ArgumentNullException("textControlId");
      StartOffset = startOffset;
      EndOffset = endOffset;
      Caption = caption;
      Icon = icon;
      Timestamps = timestamps;
      TextControlId = textControlId;
    }
    
    public System.Int32 StartOffset {get; private set;}
    public System.Int32 EndOffset {get; private set;}
    [NotNull]
    public System.String Caption {get; private set;}
    [CanBeNull]
    public JetBrains.Rider.Model.Icon Icon {get; private set;}
    [NotNull]
    public System.Collections.Generic.List<JetBrains.Rider.Model.UiContext.ContextPair> Timestamps {get; private set;}
    [NotNull]
    public JetBrains.Rider.Model.TextControlId TextControlId {get; private set;}
    
    
    //equals trait
    public override System.Boolean Equals(System.Object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requires the exact same runtime type, so a derived instance never equals a base one.
      if (obj.GetType() != GetType()) return false;
      return Equals((PopupActionModel) obj);
    }
    public System.Boolean Equals(PopupActionModel other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Caption uses string ==, which is an ordinal comparison. Icon and TextControlId go through
      // Object.Equals, so two null icons count as equal. Timestamps must match element by element,
      // in the same order.
      return StartOffset == other.StartOffset && EndOffset == other.EndOffset && Caption == other.Caption && System.Object.Equals(Icon, other.Icon) && Timestamps.SequenceEqual(other.Timestamps) && System.Object.Equals(TextControlId, other.TextControlId);
    }
    //hash code trait
    public override System.Int32 GetHashCode()
    {
      // Unchecked so the running product may overflow and wrap. Example with offsets 3 and 7: 0 *
      // 31 + 3 = 3, then 3 * 31 + 7 = 100, and the caption hash is then added to 100 * 31 = 3100.
      unchecked
      {
        var hash = 0;
        hash = hash * 31 + StartOffset.GetHashCode();
        hash = hash * 31 + EndOffset.GetHashCode();
        hash = hash * 31 + Caption.GetHashCode();
        // A missing icon contributes 0, which agrees with Equals, where two null icons are equal.
        hash = hash * 31 + (Icon != null ? Icon.GetHashCode() : 0);
        hash = hash * 31 + JetBrains.Util.CollectionUtil.GetHashCode<JetBrains.Rider.Model.UiContext.ContextPair>(Timestamps);
        hash = hash * 31 + TextControlId.GetHashCode();
        return hash;
      }
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("PopupActionModel (");
      using (printer.IndentCookie()) 
      {
        printer.Print("startOffset = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(StartOffset, printer); printer.Println();
        printer.Print("endOffset = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(EndOffset, printer); printer.Println();
        printer.Print("caption = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Caption, printer); printer.Println();
        printer.Print("icon = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Icon, printer); printer.Println();
        printer.Print("timestamps = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Timestamps, printer); printer.Println();
        printer.Print("textControlId = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(TextControlId, printer); printer.Println();
      }
      printer.Print(")");
    }
    //toString
    public override System.String ToString()
    {
      JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    /// <summary>
    /// Wraps the Icon codec with NullableClass because the Icon field may be null; the timestamps
    /// list gets its own list codec.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Icon> ReadIconNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.Icon>(JetBrains.Rider.Model.Icon.Read ); 
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.UiContext.ContextPair>> ReadContextPairList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.UiContext.ContextPair>(JetBrains.Rider.Model.UiContext.ContextPair.Read ); 
    /// <summary>
    /// Reads start offset, end offset, caption, icon, timestamps and text control id, in the same
    /// order Write uses. The result goes through the public constructor, so its null checks also
    /// guard data from the stream.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.PopupActionModel> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.PopupActionModel>((ctx, reader) => 
    {
      System.Int32 startOffset = reader.ReadInt();
      System.Int32 endOffset = reader.ReadInt();
      System.String caption = reader.ReadString();
      JetBrains.Rider.Model.Icon icon = ReadIconNullable(ctx, reader);
      System.Collections.Generic.List<JetBrains.Rider.Model.UiContext.ContextPair> timestamps = ReadContextPairList(ctx, reader);
      JetBrains.Rider.Model.TextControlId textControlId = JetBrains.Rider.Model.TextControlId.Read(ctx, reader);
      return new JetBrains.Rider.Model.PopupActionModel(startOffset, endOffset, caption, icon, timestamps, textControlId);
    }
    );
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Icon> WriteIconNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.Icon>(JetBrains.Rider.Model.Icon.Write ); 
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.UiContext.ContextPair>> WriteContextPairList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.UiContext.ContextPair>(JetBrains.Rider.Model.UiContext.ContextPair.Write ); 
    /// <summary>
    /// Any change to the field list must be made here and in Read together, or the receiver will
    /// read fields from the wrong positions.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.PopupActionModel> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.PopupActionModel>((ctx, writer, value) => 
    {
      writer.Write(value.StartOffset);
      writer.Write(value.EndOffset);
      writer.Write(value.Caption);
      WriteIconNullable(ctx, writer, value.Icon);
      WriteContextPairList(ctx, writer, value.Timestamps);
      JetBrains.Rider.Model.TextControlId.Write(ctx, writer, value.TextControlId);
    }
    );
  }
}
