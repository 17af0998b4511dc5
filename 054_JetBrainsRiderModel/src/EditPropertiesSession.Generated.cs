/*
 * Models an editing session as a bindable object holding a fixed int id, a reactive content
 * property and a void save signal. Content is typed by an abstract base with only a protected
 * constructor, so each concrete kind of content, such as the message-only one here, subclasses it.
 * The public constructor creates fresh members, while Read rebuilds them from the stream through
 * the internal constructor. Init binds both members to the session, and Read and Write must keep
 * the order id, content, save.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

// MelbeTra disable RedundantNameQualifier
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable RedundantOverridenMember

namespace JetBrains.Rider.Model
{
  public abstract class EditPropertiesSessionContent : RdBindableBase
  {
    protected EditPropertiesSessionContent()
    {
    }
  }
  
  public class EditPropertiesSession : RdBindableBase
  {
    [NotNull]
    readonly RdProperty<EditPropertiesSessionContent> _content;
    [NotNull]
    readonly RdVoidSignal _save;
    public int Id { get; private set; }
    [NotNull]
    public IRdProperty<EditPropertiesSessionContent> Content { get { return _content; } }
    /// <summary>
    /// Exposed only as a sink, so outside code fires save through this property and does not get
    /// the signal object itself.
    /// </summary>
    [NotNull]
    public IVoidSink Save { get { return _save; } }
    internal EditPropertiesSession (int id, [NotNull] RdProperty<EditPropertiesSessionContent> content, [NotNull] RdVoidSignal save)
    {
      if (content == null) throw new System.ArgumentNullException("content");
      if (save == null) throw new System.ArgumentNullException("save");
      Id = id;
      _content = content;
      _save = save;
    }
    /// <summary>
    /// Passes a new property and signal to the internal constructor; Init binds them later.
    /// </summary>
    public EditPropertiesSession(int id) : this(
      id,
      new RdProperty<EditPropertiesSessionContent>(),
      new RdVoidSignal())
    {

    }
    /// <summary>
    /// Binds both members under the given lifetime, with this session as parent; the id is a plain
    /// int and needs no binding.
    /// </summary>
    protected override void Init(Lifetime lifetime)
    {
      _content.Bind(lifetime, this, "content");
      _save.Bind(lifetime, this, "save");
    }
    
    public override void Identify(IIdentities ids)
    {
      _content.Identify(ids);
      _save.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("EditPropertiesSession (");
      using (printer.IndentCookie())
      {
        printer.Print("id = "); Id.PrintEx(printer); printer.Println();
        printer.Print("content = "); _content.PrintEx(printer); printer.Println();
        printer.Print("save = "); _save.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }

    #region Serializer

    /// <summary>
    /// Reads in the same order Write emits: the int id first, then the serialized forms of the
    /// content property and the signal.
    /// </summary>
    public static EditPropertiesSession Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var id = reader.ReadInt();
      var content = RdProperty<EditPropertiesSessionContent>.Read(ctx, reader);
      var save = RdVoidSignal.Read(ctx, reader);
      return new EditPropertiesSession(id, content, save);
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, EditPropertiesSession value)
    {
      writer.Write(value.Id);
      RdProperty<EditPropertiesSessionContent>.Write(ctx, writer, value._content);
      RdVoidSignal.Write(ctx, writer, value._save);
    }

    #endregion
  }
  
  /// <summary>
  /// Carries one non-null message string and has no reactive members, so Init and Identify do
  /// nothing and serialization is the string alone.
  /// </summary>
  public class MessageContent : EditPropertiesSessionContent, IPrintable
  {
    [NotNull]
    public string Message { get; private set; }
    public MessageContent ([NotNull] string message)
    {
      if (message == null) throw new System.ArgumentNullException("message");
      Message = message;
    }
    protected override void Init(Lifetime lifetime)
    {
    }
    
    public override void Identify(IIdentities ids)
    {
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("MessageContent (");
      using (printer.IndentCookie())
      {
        printer.Print("message = "); Message.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }

    #region Serializer

    /// <summary>
    /// Reads only the string; the constructor rejects a null message.
    /// </summary>
    public static MessageContent Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var message = reader.ReadString();
      return new MessageContent(message);
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MessageContent value)
    {
      writer.Write(value.Message);
    }

    #endregion
  }
}
