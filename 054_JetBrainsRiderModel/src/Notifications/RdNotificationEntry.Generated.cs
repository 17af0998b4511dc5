/*
 * Holds an immutable notification entry of title, message, a popup flag and a type, compared by
 * value. Equals and GetHashCode use all four fields, so equal entries hash alike. Read and Write
 * carry the fields in the order title, message, showPopup, type, with the type sent as its integer
 * value, and the two must stay in step.
 */
namespace JetBrains.Rider.Model.Notifications {
  /// <summary>
  /// <p>Model of a notification entry.</p>
  /// </summary>
  public class RdNotificationEntry : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<RdNotificationEntry> {
    //fields
    [JetBrains.Annotations.NotNull]
    public string Title {get; private set;}
    [JetBrains.Annotations.NotNull]
    public string Message {get; private set;}
    public bool ShowPopup {get; private set;}
    public RdNotificationEntryType Type {get; private set;}
    //constructor
    public RdNotificationEntry(
      [JetBrains.Annotations.NotNull] string title, 
      [JetBrains.Annotations.NotNull] string message, 
      bool showPopup, 
      RdNotificationEntryType type
    )
    {
      // Only null strings are rejected; empty ones pass, and any flag or type value is accepted.
      if (title == null) throw new System.ArgumentNullException("title");
      if (message == null) throw new System.ArgumentNullException("message");
      Title = title;
      Message = message;
      ShowPopup = showPopup;
      Type = type;
    }
    //equals trait
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requires the exact same runtime type, so a derived instance never equals a base one.
      if (obj.GetType() != GetType()) return false;
      return Equals((RdNotificationEntry) obj);
    }
    public bool Equals(RdNotificationEntry other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return
        (Title == other.Title) &&
        (Message == other.Message) &&
        (ShowPopup == other.ShowPopup) &&
        (Type == other.Type);
    }
    //hash code trait
    public override int GetHashCode() {
      // Each field folds in as hash*31 + fieldHash with wrap-around; for title hash 1, message
      // hash 2, ShowPopup true (hash 1) and type 3 the steps give 1, 33, 1024, then 31747.
      unchecked {
        var hash = 0;
        hash = hash * 31 + (Title.GetHashCode());
        hash = hash * 31 + (Message.GetHashCode());
        hash = hash * 31 + (ShowPopup.GetHashCode());
        hash = hash * 31 + (int) Type;
        return hash;
      }
    }
    //pretty print
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer) {
      printer.Println("RdNotificationEntry (");
      using (printer.IndentCookie()) {
        printer.Print("title = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Title, printer); printer.Println();
        printer.Print("message = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Message, printer); printer.Println();
        printer.Print("showPopup = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(ShowPopup, printer); printer.Println();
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
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNotificationEntry> Read = (ctx, reader) => {
      // Order must match Write exactly; reading the bool or int in another position would misread
      // every later field.
      var title = reader.ReadString();
      var message = reader.ReadString();
      var showPopup = reader.ReadBool();
      // The int is cast straight to the enum, so both sides need the same enum numbering.
      var type = (RdNotificationEntryType)reader.ReadInt();
      return new RdNotificationEntry(title, message, showPopup, type);
    };
    
    /// <summary>
    /// Mirror of Read: title, message, showPopup, then the type as an int.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNotificationEntry> Write = (ctx, writer, value) => {
      writer.Write(value.Title);
      writer.Write(value.Message);
      writer.Write(value.ShowPopup);
      writer.Write((int)value.Type);
    };
  }
}
