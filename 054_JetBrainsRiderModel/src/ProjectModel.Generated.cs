/*
 * Represents a project by its path together with a reactive properties value that is bound to a
 * lifetime and can change after binding. The public constructor makes a new property using
 * ProjectPropertiesModel's serializers. Read instead restores both the path and the property from
 * the stream and hands them to the private constructor. Write emits the path and then the
 * property, the same order Read expects.
 */
using JetBrains.Annotations;

namespace JetBrains.Rider.Model
{
  public  class ProjectModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Concrete backing field for Properties, used directly by Init, Identify, Print and Write.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ProjectPropertiesModel> _Properties;
    
    public ProjectModel([NotNull] System.String path) : this(path, new JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ProjectPropertiesModel>(JetBrains.Rider.Model.ProjectPropertiesModel.Read, JetBrains.Rider.Model.ProjectPropertiesModel.Write)) {}
    /// <summary>
    /// Both creation paths end here, so OptimizeNested is set on the property whether it was newly
    /// made or read from the stream.
    /// </summary>
    private ProjectModel([NotNull] System.String path, [NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ProjectPropertiesModel> properties)
    {
      if (path == null) throw new System.ArgumentNullException("path");
      if (properties == null) throw new System.ArgumentNullException("properties");
      Path = path;
      _Properties = properties;
      properties.OptimizeNested = true;
    }
    
    [NotNull]
    public System.String Path {get; private set;}
    [NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<JetBrains.Rider.Model.ProjectPropertiesModel> Properties {get {return _Properties;}}
    
    /// <summary>
    /// Attaches the property to this model and its lifetime under the name "properties".
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      _Properties.BindEx(lifetime, this, "properties");
    }
    
    /// <summary>
    /// Passes identities on to the only reactive member.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      _Properties.IdentifyEx(ids);
    }
    
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("ProjectModel (");
      using (printer.IndentCookie()) 
      {
        printer.Print("path = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Path, printer); printer.Println();
        printer.Print("properties = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Properties, printer); printer.Println();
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
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.ProjectModel> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.ProjectModel>((ctx, reader) => 
    {
      System.String path = reader.ReadString();
      // The property is read with the ProjectPropertiesModel codecs, the same pair the public
      // constructor uses.
      JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ProjectPropertiesModel> properties = JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ProjectPropertiesModel>.Read(ctx, reader, JetBrains.Rider.Model.ProjectPropertiesModel.Read, JetBrains.Rider.Model.ProjectPropertiesModel.Write);
      return new JetBrains.Rider.Model.ProjectModel(path, properties);
    }
    );
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.ProjectModel> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.ProjectModel>((ctx, writer, value) => 
    {
      writer.Write(value.Path);
      Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ProjectPropertiesModel>.Write(ctx, writer, value._Properties);
    }
    );
  }
}
