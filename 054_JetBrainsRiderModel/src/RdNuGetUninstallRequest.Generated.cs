namespace JetBrains.Rider.Model
{
  /// <summary>
  ///  Instance to request removing a package from multiple projects (single transaction), see
  ///  <see cref="RdNuGetModel.UninstallPackage"/> for details.
  /// </summary>
  /// <remarks>
  ///  Parameters to uninstall package, holds a simple projectId => RdNuGetProject[] mapping. All the projects are processed
  ///  within single transaction.
  /// </remarks>
  public class RdNuGetUninstallRequest : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<RdNuGetUninstallRequest>
  {
    
    /// <summary>
    ///  Holds a simple projectId => RdNuGetProject[] mapping. All the projects are processed within single transaction.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Rider.Model.RdNuGetProjects Projects {get; private set;}
    
    /// <summary>
    ///  Package id, e.g. EntityFramework.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public System.String PackageId {get; private set;}
    
    /// <summary>
    /// Both arguments are required; a null value is rejected here, so Equals and GetHashCode can
    /// call members without null checks.
    /// </summary>
    public RdNuGetUninstallRequest([JetBrains.Annotations.NotNull] JetBrains.Rider.Model.RdNuGetProjects projects, [JetBrains.Annotations.NotNull] System.String packageId)
    {
      if (projects == null) throw new System.ArgumentNullException("projects");
      if (packageId == null) throw new System.ArgumentNullException("packageId");
      Projects = projects;
      PackageId = packageId;
    }
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((RdNuGetUninstallRequest) obj);
    }
    
    public bool Equals(RdNuGetUninstallRequest other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      
      // Projects are compared with object.Equals, so equality relies on RdNuGetProjects overriding
      // Equals; the package id comparison is ordinal and case sensitive.
      return object.Equals(Projects, other.Projects) && PackageId == other.PackageId;
    }
    override public int GetHashCode()
    {
      unchecked
      {
        int __r = 0;
        // Combines the two hashes with factor 31 in unchecked arithmetic so overflow wraps instead
        // of throwing; the field order must stay as it is to keep hashes stable.
        __r = __r * 31 + Projects.GetHashCode();
        __r = __r * 31 + PackageId.GetHashCode();
        return __r;
      }
    }
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdNuGetUninstallRequest (");
      using(printer.IndentCookie()){
        printer.Print("projects = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Projects, printer); printer.Println();
        printer.Print("packageId = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(PackageId, printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    ///  Returns the text representation of this object.
    /// </summary>
    override public string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    // custom serializers
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNuGetUninstallRequest> Read = (ctx, reader) =>
    {
      // Projects are read first, then the package id string, the same order Write uses.
      var projects = JetBrains.Rider.Model.RdNuGetProjects.Read(ctx, reader);
      var packageId = reader.ReadString();
      return new RdNuGetUninstallRequest(projects, packageId);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNuGetUninstallRequest> Write = (ctx, writer, value) =>
    {
      JetBrains.Rider.Model.RdNuGetProjects.Write(ctx, writer, value.Projects);
      // PackageId is never null thanks to the constructor check, so it is written straight to the
      // stream.
      writer.Write(value.PackageId);
    };
  }
}
