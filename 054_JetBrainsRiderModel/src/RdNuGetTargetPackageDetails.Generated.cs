/*
 * Bindable model holding details of one chosen package: an optional metadata object and a list of
 * version strings. Neither member is an Rd entity, so Init and Identify do nothing, and both
 * values are set once in the constructor. Read and Write handle the nullable metadata first and
 * the version list second. They use static serializer delegates declared just before each of them.
 */
namespace JetBrains.Rider.Model
{
  /// <summary>
  ///  Holds detailed information about single package packaged on source in last request.
  /// </summary>
  public class RdNuGetTargetPackageDetails : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    
    /// <summary>
    ///  Metadata for chosen package version (ph, exactly the same as stored in <see cref="RdNuGetModel.PackageMetadata"/>)
    /// </summary>
    [JetBrains.Annotations.CanBeNull]
    public JetBrains.Rider.Model.RdNuGetPackageMetadata ChosenPackageMeta {get; private set;}
    
    /// <summary>
    ///  All package versions. Latest first.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public System.Collections.Generic.List<System.String> ChosenPackageVersions {get; private set;}
    
    /// <summary>
    /// Only the version list is required; the metadata may be null and is stored as given. An empty
    /// version list is accepted, and the caller's list instance is kept, not copied.
    /// </summary>
    public RdNuGetTargetPackageDetails([JetBrains.Annotations.CanBeNull] JetBrains.Rider.Model.RdNuGetPackageMetadata chosenPackageMeta, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<System.String> chosenPackageVersions)
    {
      if (chosenPackageVersions == null) throw new System.ArgumentNullException("chosenPackageVersions");
      ChosenPackageMeta = chosenPackageMeta;
      ChosenPackageVersions = chosenPackageVersions;
    }
    
    /// <summary>
    /// Nothing to bind, because both members are plain values rather than child entities.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }
    
    
    /// <summary>
    /// No child entities, so there are no ids to assign.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
    }
    /// <summary>
    /// Prints both members on indented lines, metadata first, matching the wire order.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdNuGetTargetPackageDetails (");
      using(printer.IndentCookie()){
        printer.Print("chosenPackageMeta = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(ChosenPackageMeta, printer); printer.Println();
        printer.Print("chosenPackageVersions = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(ChosenPackageVersions, printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    ///  Returns the text representation of this object.
    /// </summary>
    override public string ToString()
    {
      // Renders through Print with a single-line printer.
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    // custom serializers
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdNuGetPackageMetadata> ReadRdNuGetPackageMetadataNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.RdNuGetPackageMetadata>(RdNuGetPackageMetadata.Read);
    /// <summary>
    /// Static fields initialize in textual order, so both element readers are assigned before Read
    /// is.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<System.String>> ReadStringList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString);
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNuGetTargetPackageDetails> Read = (ctx, reader) =>
    {
      // The nullable reader lets a null metadata written by WriteRdNuGetPackageMetadataNullable
      // come back as null. It must run before the list read to match the write order.
      var chosenPackageMeta = ReadRdNuGetPackageMetadataNullable(ctx, reader);
      var chosenPackageVersions = ReadStringList(ctx, reader);
      return new RdNuGetTargetPackageDetails(chosenPackageMeta, chosenPackageVersions);
    };
    
    /// <summary>
    /// NullableClass wraps the metadata writer so that a null ChosenPackageMeta can be written,
    /// paired with the nullable reader used by Read.
    /// </summary>
    public static  JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdNuGetPackageMetadata> WriteRdNuGetPackageMetadataNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.RdNuGetPackageMetadata>(RdNuGetPackageMetadata.Write);
    public static  JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<System.String>> WriteStringList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNuGetTargetPackageDetails> Write = (ctx, writer, value) =>
    {
      // Metadata first, then versions. Read consumes them in the same order, so a new field must
      // be added at the same position in both delegates.
      WriteRdNuGetPackageMetadataNullable(ctx, writer, value.ChosenPackageMeta);
      WriteStringList(ctx, writer, value.ChosenPackageVersions);
    };
  }
}
