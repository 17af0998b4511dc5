/*
 * Carries a short summary of one NuGet package as an immutable value sent over the protocol. The
 * summary is the package id, an optional icon URL, the installed and latest version strings and a
 * source name. Write emits the fields in declaration order, and Read reads them back in the same
 * order, so the two delegates must change together. Only the icon URL may be null, so only it goes
 * through a nullable wrapper. Print and ToString give a readable name = value form.
 */
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// <p>Describes a NuGet package.</p>
	/// </summary>
	public class RdNuGetBriefMetadata : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		/// <summary>
		/// Stores the arguments as given; only iconUrl is marked CanBeNull.
		/// </summary>
		public RdNuGetBriefMetadata ([JetBrains.Annotations.NotNull]string id, [JetBrains.Annotations.CanBeNull]System.Uri iconUrl, [JetBrains.Annotations.NotNull]string installedVersion, [JetBrains.Annotations.NotNull]string latestVersion, [JetBrains.Annotations.NotNull]string sourceName)
		{
			Id = id;
			IconUrl = iconUrl;
			InstalledVersion = installedVersion;
			LatestVersion = latestVersion;
			SourceName = sourceName;
		}
		
		[JetBrains.Annotations.NotNull]
		public string Id { get; private set; }
		/// <summary>
		/// The one optional field, so it is the only one handled through ReadUriNullable and
		/// WriteUriNullable.
		/// </summary>
		[JetBrains.Annotations.CanBeNull]
		public System.Uri IconUrl { get; private set; }
		[JetBrains.Annotations.NotNull]
		public string InstalledVersion { get; private set; }
		[JetBrains.Annotations.NotNull]
		public string LatestVersion { get; private set; }
		[JetBrains.Annotations.NotNull]
		public string SourceName { get; private set; }
		//custom init
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
		}
		//custom identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids) { }
		//custom print
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("RdNuGetBriefMetadata (");
			using (printer.IndentCookie()) {
				printer.Print("id = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Id, printer);printer.Println();
				printer.Print("iconUrl = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(IconUrl, printer);printer.Println();
				printer.Print("installedVersion = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(InstalledVersion, printer);printer.Println();
				printer.Print("latestVersion = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(LatestVersion, printer);printer.Println();
				printer.Print("sourceName = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(SourceName, printer);printer.Println();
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
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Uri> ReadUriNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass(JetBrains.Platform.RdFramework.Impl.Serializers.ReadUri);
	
		/// <summary>
		/// The four NotNull strings are read with ReadString directly. The stream holds the id, the
		/// icon, the installed version, the latest version and the source, in that order.
		/// </summary>
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdNuGetBriefMetadata> Read = (ctx, reader) =>
		{
			string _id = reader.ReadString();
			// The icon URL sits between the id and the installed version in the stream, so it must
			// be read second.
			System.Uri _iconUrl = ReadUriNullable(ctx, reader);
			string _installedVersion = reader.ReadString();
			string _latestVersion = reader.ReadString();
			string _sourceName = reader.ReadString();
			return new RdNuGetBriefMetadata(_id, _iconUrl, _installedVersion, _latestVersion, _sourceName);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Uri> WriteUriNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass(JetBrains.Platform.RdFramework.Impl.Serializers.WriteUri);
	
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdNuGetBriefMetadata> Write = (ctx, writer, value) =>
		{
			// The strings are written with plain writer.Write calls and no null wrapper, matching
			// the plain ReadString calls in Read.
			writer.Write(value.Id);
			// Uses the nullable wrapper, matching ReadUriNullable in Read.
			WriteUriNullable(ctx, writer, value.IconUrl);
			writer.Write(value.InstalledVersion);
			writer.Write(value.LatestVersion);
			writer.Write(value.SourceName);
		};
	}
}
