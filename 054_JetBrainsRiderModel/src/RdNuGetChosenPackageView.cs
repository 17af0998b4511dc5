/*
 * Pairs the metadata of the chosen NuGet package, which may be null, with a list of version
 * strings, and carries both over the protocol. Read fills the metadata through a nullable wrapper
 * around RdNuGetPackageMetadata.Read, then reads the string list. Write sends the same two parts
 * in the same order. Neither part is bound or identified, so the object travels as a plain value.
 */
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// <p>Describes a NuGet package that is selected</p>
	/// </summary>
	public class RdNuGetChosenPackageView : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		/// <summary>
		/// chosenPackageMeta may be null, but chosenPackageVersions is marked NotNull, so pass an
		/// empty list rather than null when there are no versions.
		/// </summary>
		public RdNuGetChosenPackageView ([JetBrains.Annotations.CanBeNull]JetBrains.Rider.Model.RdNuGetPackageMetadata chosenPackageMeta, [JetBrains.Annotations.NotNull]System.Collections.Generic.List<string> chosenPackageVersions)
		{
			ChosenPackageMeta = chosenPackageMeta;
			ChosenPackageVersions = chosenPackageVersions;
		}
		
		[JetBrains.Annotations.CanBeNull]
		public JetBrains.Rider.Model.RdNuGetPackageMetadata ChosenPackageMeta { get; private set; }
		[JetBrains.Annotations.NotNull]
		public System.Collections.Generic.List<string> ChosenPackageVersions { get; private set; }
		//custom init
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
		}
		//custom identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids) { }
		//custom print
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("RdNuGetChosenPackageView (");
			using (printer.IndentCookie()) {
				printer.Print("chosenPackageMeta = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(ChosenPackageMeta, printer);printer.Println();
				printer.Print("chosenPackageVersions = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(ChosenPackageVersions, printer);printer.Println();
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
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdNuGetPackageMetadata> ReadRdNuGetPackageMetadataNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass(JetBrains.Rider.Model.RdNuGetPackageMetadata.Read);
		/// <summary>
		/// The nested metadata reuses RdNuGetPackageMetadata's own Read, wrapped to allow null. The
		/// versions use the list serializer over ReadString.
		/// </summary>
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<string>> ReadStringList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString);
	
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdNuGetChosenPackageView> Read = (ctx, reader) =>
		{
			// The metadata comes first in the stream and the versions second, as Write sends them.
			JetBrains.Rider.Model.RdNuGetPackageMetadata _chosenPackageMeta = ReadRdNuGetPackageMetadataNullable(ctx, reader);
			System.Collections.Generic.List<string> _chosenPackageVersions = ReadStringList(ctx, reader);
			return new RdNuGetChosenPackageView(_chosenPackageMeta, _chosenPackageVersions);
		};
		/// <summary>
		/// Write-side counterparts of the two read helpers; they must wrap the matching
		/// RdNuGetPackageMetadata.Write and WriteString.
		/// </summary>
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdNuGetPackageMetadata> WriteRdNuGetPackageMetadataNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass(JetBrains.Rider.Model.RdNuGetPackageMetadata.Write);
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<string>> WriteStringList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
	
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdNuGetChosenPackageView> Write = (ctx, writer, value) =>
		{
			// Same order as Read: the optional metadata, then the version list.
			WriteRdNuGetPackageMetadataNullable(ctx, writer, value.ChosenPackageMeta);
			WriteStringList(ctx, writer, value.ChosenPackageVersions);
		};
	}
}
