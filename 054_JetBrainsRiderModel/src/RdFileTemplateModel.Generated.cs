/*
 * Describes a bindable model holding a map of file templates keyed by integer and two request
 * endpoints, one for fetching templates and one for creating from a template. Both the
 * parameterless constructor and the Read delegate end in the private constructor, which checks and
 * stores the three members. Init and Identify then pass each member to the rd framework helpers in
 * the same fixed order. Write emits the members in the order Read consumes them. Print gives a
 * multi-line indented dump, and ToString reuses it through a single-line printer.
 */
namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p>Model of file template.</p>
  /// </summary>
  public class RdFileTemplateModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Keyed by Int32, with keys encoded by Serializers.ReadInt and WriteInt and values by
    /// RdFileTemplate.Read and Write, as set up in both the parameterless constructor and Read.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFileTemplate> _ItemTemplates;
    /// <summary>
    /// Endpoint carrying an RdGetTemplatesCommand request and an RdGeTemplatesResult response.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdGetTemplatesCommand, JetBrains.Rider.Model.RdGeTemplatesResult> _GetTemplates;
    /// <summary>
    /// Endpoint whose request is an RdCreateFromTemplateCommand and whose response is a
    /// ProjectModelTaskResult.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdCreateFromTemplateCommand, JetBrains.Rider.Model.ProjectModelTaskResult> _CreateFromTemplate;
    
    /// <summary>
    /// Returns the map through IViewableMap, so callers see the map interface rather than the
    /// concrete RdMap held in the field.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IViewableMap<System.Int32, JetBrains.Rider.Model.RdFileTemplate> ItemTemplates
    {
      get
      {
        return _ItemTemplates;
      }
    }
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdGetTemplatesCommand, JetBrains.Rider.Model.RdGeTemplatesResult> GetTemplates
    {
      get
      {
        return _GetTemplates;
      }
    }
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdCreateFromTemplateCommand, JetBrains.Rider.Model.ProjectModelTaskResult> CreateFromTemplate
    {
      get
      {
        return _CreateFromTemplate;
      }
    }
    
    /// <summary>
    /// Shared by the public constructor and Read, so every instance gets the same null checks and
    /// map setting. Because it is private, outside code can only create a model with fresh members.
    /// </summary>
    private RdFileTemplateModel([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFileTemplate> itemTemplates, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdGetTemplatesCommand, JetBrains.Rider.Model.RdGeTemplatesResult> getTemplates, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdCreateFromTemplateCommand, JetBrains.Rider.Model.ProjectModelTaskResult> createFromTemplate
    ) : base()
    {
      // A null member throws ArgumentNullException naming the parameter, before any field is
      // assigned.
      if (itemTemplates == null)
        throw new System.ArgumentNullException("itemTemplates");
      if (getTemplates == null)
        throw new System.ArgumentNullException("getTemplates");
      if (createFromTemplate == null)
        throw new System.ArgumentNullException("createFromTemplate");
      
      _ItemTemplates = itemTemplates;
      _GetTemplates = getTemplates;
      _CreateFromTemplate = createFromTemplate;
      // Set here rather than in the public constructor so that maps built by Read get it too.
      itemTemplates.OptimizeNested = true;
    }
    /// <summary>
    /// Builds new, empty members, each given the read and write delegates for its key, value,
    /// request or response types.
    /// </summary>
    public RdFileTemplateModel() : this(
      new JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFileTemplate>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Rider.Model.RdFileTemplate.Read, JetBrains.Rider.Model.RdFileTemplate.Write),
      new JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdGetTemplatesCommand, JetBrains.Rider.Model.RdGeTemplatesResult>(JetBrains.Rider.Model.RdGetTemplatesCommand.Read, JetBrains.Rider.Model.RdGetTemplatesCommand.Write, JetBrains.Rider.Model.RdGeTemplatesResult.Read, JetBrains.Rider.Model.RdGeTemplatesResult.Write),
      new JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdCreateFromTemplateCommand, JetBrains.Rider.Model.ProjectModelTaskResult>(JetBrains.Rider.Model.RdCreateFromTemplateCommand.Read, JetBrains.Rider.Model.RdCreateFromTemplateCommand.Write, JetBrains.Rider.Model.ProjectModelTaskResult.Read, JetBrains.Rider.Model.ProjectModelTaskResult.Write)
    ) {}
    
    /// <summary>
    /// Binds each member to the given lifetime with this model as parent, under a name string that
    /// matches the label Print uses. The three calls follow the same order as the fields.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_ItemTemplates, lifetime, this, "itemTemplates");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_GetTemplates, lifetime, this, "getTemplates");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_CreateFromTemplate, lifetime, this, "createFromTemplate");
    }
    
    /// <summary>
    /// Assigns identities to the three members in the same order Init binds them.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_ItemTemplates, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_GetTemplates, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_CreateFromTemplate, ids);
    }
    
    /// <summary>
    /// Writes the type name, then each member on its own indented line. The closing parenthesis is
    /// printed after the indent cookie is disposed, so it returns to the outer indentation.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdFileTemplateModel (");
      using (printer.IndentCookie())
      {
        printer.Print("itemTemplates = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_ItemTemplates, printer); printer.Println();
        printer.Print("getTemplates = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_GetTemplates, printer); printer.Println();
        printer.Print("createFromTemplate = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_CreateFromTemplate, printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    /// Gives the same content as Print, laid out by SingleLinePrettyPrinter instead of across
    /// lines.
    /// </summary>
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    
    /// <summary>
    /// Reads the members in the order itemTemplates, getTemplates, createFromTemplate. This must
    /// stay in step with Write, otherwise each member would be decoded from the bytes of another.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdFileTemplateModel> Read = (ctx, reader) => 
    {
      var _ItemTemplates = JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFileTemplate>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Rider.Model.RdFileTemplate.Read, JetBrains.Rider.Model.RdFileTemplate.Write);
      var _GetTemplates = JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdGetTemplatesCommand, JetBrains.Rider.Model.RdGeTemplatesResult>.Read(ctx, reader, JetBrains.Rider.Model.RdGetTemplatesCommand.Read, JetBrains.Rider.Model.RdGetTemplatesCommand.Write, JetBrains.Rider.Model.RdGeTemplatesResult.Read, JetBrains.Rider.Model.RdGeTemplatesResult.Write);
      var _CreateFromTemplate = JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdCreateFromTemplateCommand, JetBrains.Rider.Model.ProjectModelTaskResult>.Read(ctx, reader, JetBrains.Rider.Model.RdCreateFromTemplateCommand.Read, JetBrains.Rider.Model.RdCreateFromTemplateCommand.Write, JetBrains.Rider.Model.ProjectModelTaskResult.Read, JetBrains.Rider.Model.ProjectModelTaskResult.Write);
      return new JetBrains.Rider.Model.RdFileTemplateModel(_ItemTemplates, _GetTemplates, _CreateFromTemplate);
    };
    
    /// <summary>
    /// Writes the three members in the exact order Read expects them.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdFileTemplateModel> Write = (ctx, writer, value) => 
    {
      JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFileTemplate>.Write(ctx, writer, value._ItemTemplates);
      JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdGetTemplatesCommand, JetBrains.Rider.Model.RdGeTemplatesResult>.Write(ctx, writer, value._GetTemplates);
      JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdCreateFromTemplateCommand, JetBrains.Rider.Model.ProjectModelTaskResult>.Write(ctx, writer, value._CreateFromTemplate);
    };
  }
}
