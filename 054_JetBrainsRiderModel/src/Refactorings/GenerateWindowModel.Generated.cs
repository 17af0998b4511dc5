/*
 * Describes a generate pop-up window: its title, description, icon, four switches for grouping,
 * sorting and moving, three lists (elements, grouping objects and options), and two void signals
 * for the OK and Cancel buttons. A caller builds it with the public constructor, which creates new
 * signals. Read rebuilds it from a stream through the private constructor, which reuses the
 * signals that were read. Once bound, Init attaches the three lists and both signals to this model
 * under fixed names, and Identify assigns their ids in the same order. Write and Read go through
 * the fields in one fixed order: two strings, the icon, four booleans, three lists, then two
 * signals. Printing lists every field.
 */
namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  ///<p>Generate window model
  ///Model of general pop-up window that can be called for generate refactorings</p>
  ///</summary>
  public class GenerateWindowModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Raised when OK is pressed; exposed only through the OkClicked sink.
    /// </summary>
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdVoidSignal _OkClicked;
    /// <summary>
    /// Cancel counterpart of the OK signal, handled the same way.
    /// </summary>
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdVoidSignal _CancelClicked;
    
    /// <summary>
    /// <p>Title of the window</p>
    /// </summary>
    [JetBrains.Annotations.NotNull] public string Title { get; private set; }
    /// <summary>
    /// Plain string, not reactive: set once by a constructor and sent as part of Write, so it
    /// cannot change after the window is sent.
    /// </summary>
    [JetBrains.Annotations.NotNull] public string Description { get; private set; }
    /// <summary>
    /// Read and written through the Icon type's own Read and Write.
    /// </summary>
    [JetBrains.Annotations.NotNull] public JetBrains.Rider.Model.Icon Icon { get; private set; }
    /// <summary>
    /// <p>Value is TRUE if element groupping available</p>
    /// </summary>
    public bool AllowGrouping { get; private set; }
    /// <summary>
    /// Set only by a constructor, like the other switches, and sent as one boolean right after
    /// AllowGrouping.
    /// </summary>
    public bool ForceGrouping { get; private set; }
    /// <summary>
    /// <p>Value is TRUE if element sorting available</p>
    /// </summary>
    public bool AllowSorting { get; private set; }
    /// <summary>
    /// <p>Value is TRUE if element moving availabla</p>
    /// </summary>
    public bool AllowMoving { get; private set; }
    /// <summary>
    /// Bound in Init, so each element takes part in this model's lifetime; the list object itself
    /// is not reactive, and adding to it after binding is not sent.
    /// </summary>
    [JetBrains.Annotations.NotNull] public System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel> Elements { get; private set; }
    /// <summary>
    /// <p>Optional grouping objects, which can be used to chose sort mechanism</p>
    /// </summary>
    [JetBrains.Annotations.NotNull] public System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel> GroupingObjects { get; private set; }
    /// <summary>
    /// <p>Options. They will belocated under the element list</p>
    /// </summary>
    [JetBrains.Annotations.NotNull] public System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel> Options { get; private set; }
    
    /// <summary>
    /// Only the sink view of the private signal is public.
    /// </summary>
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IVoidSink OkClicked { get { return _OkClicked; } }
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IVoidSink CancelClicked { get { return _CancelClicked; } }
    
    /// <summary>
    /// Used by Read to take the signals decoded from the stream. Every reference argument throws
    /// ArgumentNullException if null, with the failing name in the message; booleans are always
    /// stored as given. The lists are stored by reference, so changes made to them later by the
    /// caller are seen by this model.
    /// </summary>
    private GenerateWindowModel([JetBrains.Annotations.NotNull] string title, [JetBrains.Annotations.NotNull] string description, [JetBrains.Annotations.NotNull] JetBrains.Rider.Model.Icon icon, bool allowGrouping, bool forceGrouping, bool allowSorting, bool allowMoving, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel> elements, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel> groupingObjects, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel> options, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdVoidSignal okClicked, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdVoidSignal cancelClicked)
    {
      if (title == null) throw new System.ArgumentNullException("title");
      if (description == null) throw new System.ArgumentNullException("description");
      if (icon == null) throw new System.ArgumentNullException("icon");
      if (elements == null) throw new System.ArgumentNullException("elements");
      if (groupingObjects == null) throw new System.ArgumentNullException("groupingObjects");
      if (options == null) throw new System.ArgumentNullException("options");
      if (okClicked == null) throw new System.ArgumentNullException("okClicked");
      if (cancelClicked == null) throw new System.ArgumentNullException("cancelClicked");
      Title = title;
      Description = description;
      Icon = icon;
      AllowGrouping = allowGrouping;
      ForceGrouping = forceGrouping;
      AllowSorting = allowSorting;
      AllowMoving = allowMoving;
      Elements = elements;
      GroupingObjects = groupingObjects;
      Options = options;
      _OkClicked = okClicked;
      _CancelClicked = cancelClicked;
    }
    /// <summary>
    /// For callers building a new window: passes fresh, unbound RdVoidSignal instances for OK and
    /// Cancel to the private constructor.
    /// </summary>
    public GenerateWindowModel([JetBrains.Annotations.NotNull] string title, [JetBrains.Annotations.NotNull] string description, [JetBrains.Annotations.NotNull] JetBrains.Rider.Model.Icon icon, bool allowGrouping, bool forceGrouping, bool allowSorting, bool allowMoving, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel> elements, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel> groupingObjects, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel> options) : this(title, description, icon, allowGrouping, forceGrouping, allowSorting, allowMoving, elements, groupingObjects, options, new JetBrains.Platform.RdFramework.Impl.RdVoidSignal(), new JetBrains.Platform.RdFramework.Impl.RdVoidSignal()) {}
    /// <summary>
    /// Binds the lists and both signals under the names the other side uses. Strings, the icon and
    /// the booleans are not bound, because they are not reactive.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      Elements.BindEx(lifetime, this, "elements");
      GroupingObjects.BindEx(lifetime, this, "groupingObjects");
      Options.BindEx(lifetime, this, "options");
      _OkClicked.BindEx(lifetime, this, "okClicked");
      _CancelClicked.BindEx(lifetime, this, "cancelClicked");
    }
    /// <summary>
    /// Identifies the same five members, in the same order as Init.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      Elements.IdentifyEx(ids);
      GroupingObjects.IdentifyEx(ids);
      Options.IdentifyEx(ids);
      _OkClicked.IdentifyEx(ids);
      _CancelClicked.IdentifyEx(ids);
    }
    
    
    /// <summary>
    /// Prints each field as name = value on its own indented line, in the same order as Read and
    /// Write, which helps when comparing logs with the stream.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("GenerateWindowModel (");
      using (printer.IndentCookie())
      {
        printer.Print("title = ");
        Title.PrintEx(printer);
        printer.Println();
        printer.Print("description = ");
        Description.PrintEx(printer);
        printer.Println();
        printer.Print("icon = ");
        Icon.PrintEx(printer);
        printer.Println();
        printer.Print("allowGrouping = ");
        AllowGrouping.PrintEx(printer);
        printer.Println();
        printer.Print("forceGrouping = ");
        ForceGrouping.PrintEx(printer);
        printer.Println();
        printer.Print("allowSorting = ");
        AllowSorting.PrintEx(printer);
        printer.Println();
        printer.Print("allowMoving = ");
        AllowMoving.PrintEx(printer);
        printer.Println();
        printer.Print("elements = ");
        Elements.PrintEx(printer);
        printer.Println();
        printer.Print("groupingObjects = ");
        GroupingObjects.PrintEx(printer);
        printer.Println();
        printer.Print("options = ");
        Options.PrintEx(printer);
        printer.Println();
        printer.Print("okClicked = ");
        _OkClicked.PrintEx(printer);
        printer.Println();
        printer.Print("cancelClicked = ");
        _CancelClicked.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// Gives the same content as Print, on one line.
    /// </summary>
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    
    /// <summary>
    /// Each list reader is built once from its element type's Read; the delegates for OK and Cancel
    /// below only look them up when called, so the order of static fields is not an issue here.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel>> ReadGenerateWindowElementModelList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel>(JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel.Read);
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel>> ReadGenerateWindowGroupingObjectModelList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel>(JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel.Read);
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel>> ReadGenerateWindowOptionModelList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel>(JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel.Read);
    
    /// <summary>
    /// Reads fields in the exact order Write sends them. With this order, for example, the second
    /// boolean read is ForceGrouping. If only one side is reordered, the other side misreads every
    /// field that follows. The constructor checks for null again, so a null string from the stream
    /// throws ArgumentNullException.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Refactorings.GenerateWindowModel> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Refactorings.GenerateWindowModel>(
      (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
      {
        var _Title = reader.ReadString();
        var _Description = reader.ReadString();
        var _Icon = JetBrains.Rider.Model.Icon.Read(ctx, reader);
        var _AllowGrouping = reader.ReadBool();
        var _ForceGrouping = reader.ReadBool();
        var _AllowSorting = reader.ReadBool();
        var _AllowMoving = reader.ReadBool();
        var _Elements = JetBrains.Rider.Model.Refactorings.GenerateWindowModel.ReadGenerateWindowElementModelList(ctx, reader);
        var _GroupingObjects = JetBrains.Rider.Model.Refactorings.GenerateWindowModel.ReadGenerateWindowGroupingObjectModelList(ctx, reader);
        var _Options = JetBrains.Rider.Model.Refactorings.GenerateWindowModel.ReadGenerateWindowOptionModelList(ctx, reader);
        // The signals come from the stream instead of being made new, so the decoded window keeps
        // the signals that were sent.
        var _OkClicked = JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Read(ctx, reader);
        var _CancelClicked = JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Read(ctx, reader);
        // Goes through the private constructor so that the decoded signals are kept.
        return new GenerateWindowModel(_Title, _Description, _Icon, _AllowGrouping, _ForceGrouping, _AllowSorting, _AllowMoving, _Elements, _GroupingObjects, _Options, _OkClicked, _CancelClicked);
      });
    
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel>> WriteGenerateWindowElementModelList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel>(JetBrains.Rider.Model.Refactorings.GenerateWindowElementModel.Write);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel>> WriteGenerateWindowGroupingObjectModelList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel>(JetBrains.Rider.Model.Refactorings.GenerateWindowGroupingObjectModel.Write);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel>> WriteGenerateWindowOptionModelList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel>(JetBrains.Rider.Model.Refactorings.GenerateWindowOptionModel.Write);
    
    /// <summary>
    /// Writes in the same order Read expects: the two strings, the icon, AllowGrouping,
    /// ForceGrouping, AllowSorting, AllowMoving, the three lists, then OK and Cancel.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Refactorings.GenerateWindowModel> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Refactorings.GenerateWindowModel>(
      (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, JetBrains.Rider.Model.Refactorings.GenerateWindowModel value) =>
      {
        writer.Write(value.Title);
        writer.Write(value.Description);
        JetBrains.Rider.Model.Icon.Write(ctx, writer, value.Icon);
        writer.Write(value.AllowGrouping);
        writer.Write(value.ForceGrouping);
        writer.Write(value.AllowSorting);
        writer.Write(value.AllowMoving);
        JetBrains.Rider.Model.Refactorings.GenerateWindowModel.WriteGenerateWindowElementModelList(ctx, writer, value.Elements);
        JetBrains.Rider.Model.Refactorings.GenerateWindowModel.WriteGenerateWindowGroupingObjectModelList(ctx, writer, value.GroupingObjects);
        JetBrains.Rider.Model.Refactorings.GenerateWindowModel.WriteGenerateWindowOptionModelList(ctx, writer, value.Options);
        // Writing the private signal fields is allowed because this delegate is a member of the
        // same class.
        JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Write(ctx, writer, value._OkClicked);
        JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Write(ctx, writer, value._CancelClicked);
      });
  }
}
