/*
 * Describes a background task shared over an rd protocol connection, with a split between values
 * fixed at construction (title, indeterminate flag, cancelable flag, update interval) and nested
 * reactive members (header, description, progress and a cancel signal) that keep changing after
 * binding. The public constructor builds fresh, empty nested members, while Read rebuilds them
 * from the stream and hands them to the private constructor. Write and Read walk the fields in one
 * fixed order, so the two must stay in step. Identify and Init then act on the same four nested
 * members, giving them ids and binding them to this object under a lifetime.
 */
namespace JetBrains.Rider.Model.Notifications {
  /// <summary>
  /// <p>Model of the background task</p>
  /// </summary>
  public class RdBackgroundTask : JetBrains.Platform.RdFramework.Base.RdBindableBase {
    
    /// <summary>
    /// Reactive header text; it is built with the nullable string serializers, so its value may be
    /// null on the wire, unlike Title.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<string> _Header;
    
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<string> _Description;
    
    /// <summary>
    /// Progress value as a double; nothing in this class limits it to a range.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<double> _Progress;
    
    /// <summary>
    /// Cancel signal with no payload; outside code only sees it through the narrower IVoidSink
    /// interface.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdVoidSignal _Cancel;
    
    //fields
    [JetBrains.Annotations.NotNull]
    public string Title {get; private set;}
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<string> Header {get {return _Header;}}
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<string> Description {get {return _Description;}}
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<double> Progress {get {return _Progress;}}
    /// <summary>
    /// Set once by the constructor and written as a plain bool, so later changes would not reach
    /// the other side; the same holds for IsCancelable and UpdateInterval.
    /// </summary>
    public bool IsIndeterminate {get; private set;}
    public bool IsCancelable {get; private set;}
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IVoidSink Cancel {get {return _Cancel;}}
    /// <summary>
    /// No unit or range is checked for this interval anywhere in the class.
    /// </summary>
    public int UpdateInterval {get; private set;}
    //constructor
    private RdBackgroundTask(
      [JetBrains.Annotations.NotNull] string title, 
      [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<string> header, 
      [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<string> description, 
      [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<double> progress, 
      bool isIndeterminate, 
      bool isCancelable, 
      [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdVoidSignal cancel, 
      int updateInterval
    )
    {
      // Only the reference arguments are checked; an empty title passes, and any bool or int value
      // is accepted.
      if (title == null) throw new System.ArgumentNullException("title");
      if (header == null) throw new System.ArgumentNullException("header");
      if (description == null) throw new System.ArgumentNullException("description");
      if (progress == null) throw new System.ArgumentNullException("progress");
      if (cancel == null) throw new System.ArgumentNullException("cancel");
      Title = title;
      _Header = header;
      _Description = description;
      _Progress = progress;
      IsIndeterminate = isIndeterminate;
      IsCancelable = isCancelable;
      _Cancel = cancel;
      UpdateInterval = updateInterval;
      // Set on the three properties but not on the cancel signal.
      header.OptimizeNested = true;
      description.OptimizeNested = true;
      progress.OptimizeNested = true;
    }
    //custom serializers
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<string> ReadStringNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<string> WriteStringNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass(JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);

    /// <summary>
    /// Creates the nested members with no initial value set here; header and description get the
    /// nullable string serializers and progress the double serializers, matching what Read passes,
    /// so a created task and one read from the stream behave alike.
    /// </summary>
    public RdBackgroundTask([JetBrains.Annotations.NotNull] string title, bool isIndeterminate, bool isCancelable, int updateInterval) : this(
      title,
      new JetBrains.Platform.RdFramework.Impl.RdProperty<string>(ReadStringNullable, WriteStringNullable),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<string>(ReadStringNullable, WriteStringNullable),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<double>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadDouble, JetBrains.Platform.RdFramework.Impl.Serializers.WriteDouble),
      isIndeterminate,
      isCancelable,
      new JetBrains.Platform.RdFramework.Impl.RdVoidSignal(),
      updateInterval
      ) {}

    //pretty print
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer) {
      // Multi-line layout: a header line, one indented "name = value" line per field, then a
      // closing parenthesis; ToString reuses it with a single-line printer.
      printer.Println("RdBackgroundTask (");
      using (printer.IndentCookie()) {
        printer.Print("title = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Title, printer); printer.Println();
        printer.Print("header = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Header, printer); printer.Println();
        printer.Print("description = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Description, printer); printer.Println();
        printer.Print("progress = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Progress, printer); printer.Println();
        printer.Print("isIndeterminate = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(IsIndeterminate, printer); printer.Println();
        printer.Print("isCancelable = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(IsCancelable, printer); printer.Println();
        printer.Print("cancel = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Cancel, printer); printer.Println();
        printer.Print("updateInterval = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(UpdateInterval, printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString() {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    //statics
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdBackgroundTask> Read = (ctx, reader) => {
      var title = reader.ReadString();
      var header = JetBrains.Platform.RdFramework.Impl.RdProperty<string>.Read(ctx, reader, ReadStringNullable, WriteStringNullable);
      var description = JetBrains.Platform.RdFramework.Impl.RdProperty<string>.Read(ctx, reader, ReadStringNullable, WriteStringNullable);
      var progress = JetBrains.Platform.RdFramework.Impl.RdProperty<double>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadDouble, JetBrains.Platform.RdFramework.Impl.Serializers.WriteDouble);
      var isIndeterminate = reader.ReadBool();
      var isCancelable = reader.ReadBool();
      var cancel = JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Read(ctx, reader);
      var updateInterval = reader.ReadInt();
      // Goes through the private constructor so the nested members just read from the stream are
      // kept instead of being replaced by fresh ones.
      return new RdBackgroundTask(title, header, description, progress, isIndeterminate, isCancelable, cancel, updateInterval);
    };
    
    /// <summary>
    /// Mirror of Read; value must not be null, since its members are read without a check.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdBackgroundTask> Write = (ctx, writer, value) => {
      writer.Write(value.Title);
      JetBrains.Platform.RdFramework.Impl.RdProperty<string>.Write(ctx, writer, value._Header);
      JetBrains.Platform.RdFramework.Impl.RdProperty<string>.Write(ctx, writer, value._Description);
      JetBrains.Platform.RdFramework.Impl.RdProperty<double>.Write(ctx, writer, value._Progress);
      writer.Write(value.IsIndeterminate);
      writer.Write(value.IsCancelable);
      JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Write(ctx, writer, value._Cancel);
      writer.Write(value.UpdateInterval);
    };
    
    /// <summary>
    /// Binds each nested member to this parent under the given lifetime with a fixed name; the
    /// plain-value fields are not bound because they are never resent after construction.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Header, lifetime, this, "header");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Description, lifetime, this, "description");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Progress, lifetime, this, "progress");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Cancel, lifetime, this, "cancel");
    }


    /// <summary>
    /// Assigns ids from ids to the same four nested members that Init binds; the plain fields need
    /// none.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Header, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Description, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Progress, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Cancel, ids);
    }
  }
}
