/*
 * Holds an immutable message box description of message text, caption and type, compared by value.
 * Equality and the hash both use all three fields, so equal objects hash alike. Read and Write
 * carry the fields in the order message, caption, type, with the type sent as its integer value.
 */
namespace JetBrains.Rider.Model.Notifications {
  /// <summary>
  /// <p>Model of the message box.</p>
  /// </summary>
  public class RdMessageBoxModel : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<RdMessageBoxModel> {
    //fields
    [JetBrains.Annotations.NotNull]
    public string Message {get; private set;}
    [JetBrains.Annotations.NotNull]
    public string Caption {get; private set;}
    public RdMessageBoxType Type {get; private set;}
    //constructor
    public RdMessageBoxModel(
      [JetBrains.Annotations.NotNull] string message, 
      [JetBrains.Annotations.NotNull] string caption, 
      RdMessageBoxType type
    )
    {
      // Only null is rejected; empty message or caption strings are accepted.
      if (message == null) throw new System.ArgumentNullException("message");
      if (caption == null) throw new System.ArgumentNullException("caption");
      Message = message;
      Caption = caption;
      Type = type;
    }
    //equals trait
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requires the exact same runtime type, so an instance of a derived type never equals a base
      // instance.
      if (obj.GetType() != GetType()) return false;
      return Equals((RdMessageBoxModel) obj);
    }
    public bool Equals(RdMessageBoxModel other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return
        (Message == other.Message) &&
        (Caption == other.Caption) &&
        (Type == other.Type);
    }
    //hash code trait
    public override int GetHashCode() {
      // Combines the field hashes as ((0*31 + message)*31 + caption)*31 + type, wrapping on
      // overflow; for hashes 1 and 2 and type 3 this gives 1, then 33, then 1026.
      unchecked {
        var hash = 0;
        hash = hash * 31 + (Message.GetHashCode());
        hash = hash * 31 + (Caption.GetHashCode());
        hash = hash * 31 + (int) Type;
        return hash;
      }
    }
    //pretty print
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer) {
      printer.Println("RdMessageBoxModel (");
      using (printer.IndentCookie()) {
        printer.Print("message = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Message, printer); printer.Println();
        printer.Print("caption = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Caption, printer); printer.Println();
        printer.Print("type = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Type, printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString() {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    //statics
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdMessageBoxModel> Read = (ctx, reader) => {
      var message = reader.ReadString();
      var caption = reader.ReadString();
      // The integer written by Write is cast straight back to the enum, so both sides must agree
      // on the enum's numbering.
      var type = (RdMessageBoxType)reader.ReadInt();
      return new RdMessageBoxModel(message, caption, type);
    };
    
    /// <summary>
    /// Mirror of Read: message, caption, then the type as an int.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdMessageBoxModel> Write = (ctx, writer, value) => {
      writer.Write(value.Message);
      writer.Write(value.Caption);
      writer.Write((int)value.Type);
    };
  }
}
