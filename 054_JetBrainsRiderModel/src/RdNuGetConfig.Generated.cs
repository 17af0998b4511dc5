/*
 * Describes one NuGet configuration: the path of its config file, an optional active package
 * source name and a list of package sources. The constructor rejects a null path or a null list
 * but accepts a null source name. Read and Write handle the three fields in one fixed order. They
 * use a nullable-string codec for the optional name and a list codec built on
 * RdNuGetPackageSource.Read and Write for the sources. The object has no reactive members, so Init
 * and Identify do nothing.
 */
#pragma warning disable 1591
using JetBrains.Platform.RdFramework.Base;

namespace JetBrains.Rider.Model
{
  public class RdNuGetConfig : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
		[JetBrains.Annotations.NotNull] public string ConfigFilePath { get; private set; }
		/// <summary>
		/// This is the only field that may be null, and it is the only one sent through the
		/// nullable codec rather than a plain string read.
		/// </summary>
		[JetBrains.Annotations.CanBeNull] public string ActivePackageSourceName { get; private set; }
		[JetBrains.Annotations.NotNull] public System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetPackageSource> Sources { get; private set; }
		
		public RdNuGetConfig([JetBrains.Annotations.NotNull] string configFilePath, [JetBrains.Annotations.CanBeNull] string activePackageSourceName, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetPackageSource> sources)
		{
			if (configFilePath == null) throw new System.ArgumentNullException("configFilePath");
			// There is no check for activePackageSourceName because a null value is allowed for
			// it.
			if (sources == null) throw new System.ArgumentNullException("sources");
			
			ConfigFilePath = configFilePath;
			ActivePackageSourceName = activePackageSourceName;
			// The list reference is stored as given and not copied, so changes the caller makes to
			// it later are visible here.
			Sources = sources;
		}
    
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }
    
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
    }
    
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("RdNuGetConfig (");
			using (printer.IndentCookie())
			{
				printer.Print("configFilePath = "); ConfigFilePath.PrintEx(printer); printer.Println();
				printer.Print("activePackageSourceName = "); ActivePackageSourceName.PrintEx(printer); printer.Println();
				printer.Print("sources = "); Sources.PrintEx(printer); printer.Println();
			}
			printer.Print(")");
		}

		public override string ToString()
		{
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
    
    /// <summary>
    /// Wraps ReadString in NullableClass so that a null name can be read. The Write side uses the
    /// matching NullableClass wrapper around WriteString.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<string> ReadStringNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<string>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString);
    /// <summary>
    /// Builds a list reader that decodes each element with RdNuGetPackageSource.Read.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetPackageSource>> ReadRdNuGetPackageSourceList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.RdNuGetPackageSource>(JetBrains.Rider.Model.RdNuGetPackageSource.Read);
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNuGetConfig> Read = (ctx, reader) =>
    {
      // The order path, name, sources must match Write. For a config with no active source and two
      // sources, Write emits the path, the null form of the name and then the two-element list,
      // and these three reads consume exactly that.
      var configFilePath = reader.ReadString();
      var activePackageSourceName = (JetBrains.Rider.Model.RdNuGetConfig.ReadStringNullable(ctx, reader));
      var sources = (JetBrains.Rider.Model.RdNuGetConfig.ReadRdNuGetPackageSourceList(ctx, reader));
      return new RdNuGetConfig(configFilePath, activePackageSourceName, sources);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<string> WriteStringNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<string>(JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetPackageSource>> WriteRdNuGetPackageSourceList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.RdNuGetPackageSource>(JetBrains.Rider.Model.RdNuGetPackageSource.Write);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNuGetConfig> Write = (ctx, writer, value) =>
    {
      writer.Write(value.ConfigFilePath);
      // Uses the nullable wrapper that pairs with ReadStringNullable in Read, while the path above
      // uses a plain string write.
      JetBrains.Rider.Model.RdNuGetConfig.WriteStringNullable(ctx, writer, value.ActivePackageSourceName);
      JetBrains.Rider.Model.RdNuGetConfig.WriteRdNuGetPackageSourceList(ctx, writer, value.Sources);
    };
  }
}
#pragma warning restore 1591
