/*
 * Describes one version of a NuGet package as a version string plus an optional download count,
 * and converts it to and from the protocol stream. Write sends the version and then the count, the
 * count going through a nullable long wrapper. Read takes them back in that order.
 */
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// <p>Describes a NuGet package version</p>
	/// </summary>
	public class RdNuGetPackageVersionInfo : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		/// <summary>
		/// The version is required. downloadCount is a long?, so a null count stays distinct from a
		/// count of zero.
		/// </summary>
		public RdNuGetPackageVersionInfo ([JetBrains.Annotations.NotNull]string version, [JetBrains.Annotations.CanBeNull]long?  downloadCount)
		{
			Version = version;
			DownloadCount = downloadCount;
		}
		
		[JetBrains.Annotations.NotNull]
		public string Version { get; private set; }
		[JetBrains.Annotations.CanBeNull]
		public long?  DownloadCount { get; private set; }
		//custom init
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
		}
		//custom identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids) { }
		//custom print
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("RdNuGetPackageVersionInfo (");
			using (printer.IndentCookie()) {
				printer.Print("version = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Version, printer);printer.Println();
				printer.Print("downloadCount = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(DownloadCount, printer);printer.Println();
			}
			printer.Print(")");
		}
		//toString
		public override string ToString()
		{
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		//static type info
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<long?>  ReadLongNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableStruct(JetBrains.Platform.RdFramework.Impl.Serializers.ReadLong);
	
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdNuGetPackageVersionInfo> Read = (ctx, reader) =>
		{
			string _version = reader.ReadString();
			// The count is read after the version because Write sends it second.
			long?  _downloadCount = ReadLongNullable(ctx, reader);
			return new RdNuGetPackageVersionInfo(_version, _downloadCount);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<long?>  WriteLongNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableStruct(JetBrains.Platform.RdFramework.Impl.Serializers.WriteLong);
	
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdNuGetPackageVersionInfo> Write = (ctx, writer, value) =>
		{
			writer.Write(value.Version);
			// Nullable wrapper around WriteLong, paired with ReadLongNullable in Read.
			WriteLongNullable(ctx, writer, value.DownloadCount);
		};
	}
}
