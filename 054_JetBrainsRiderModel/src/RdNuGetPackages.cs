/*
 * Groups a list of package summaries under a title and sends the group over the protocol. Unlike
 * the other NuGet value types, Init and Identify pass the Items list to the framework's BindEx and
 * IdentifyEx helpers. Read and Write handle the title and then the list, and each element is
 * serialized through RdNuGetBriefMetadata.Read and Write.
 */
namespace JetBrains.Rider.Model
{
	public class RdNuGetPackages : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		/// <summary>
		/// Both arguments are marked NotNull; an empty items list is the way to express a group
		/// with no packages.
		/// </summary>
		public RdNuGetPackages ([JetBrains.Annotations.NotNull]string title, [JetBrains.Annotations.NotNull]System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetBriefMetadata> items)
		{
			Title = title;
			Items = items;
		}
		
		[JetBrains.Annotations.NotNull]
		public string Title { get; private set; }
		[JetBrains.Annotations.NotNull]
		public System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetBriefMetadata> Items { get; private set; }
		//custom init
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
			// Passes the list to BindEx under the name items, with this object as parent and the
			// given lifetime.
			JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(Items, lifetime, this, "items");
		}
		//custom identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
		{
			// Passes the same list to IdentifyEx so the ids reach the list and not this object
			// alone.
			JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(Items, ids);
		}
		//custom print
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("RdNuGetPackages (");
			using (printer.IndentCookie()) {
				printer.Print("title = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Title, printer);printer.Println();
				printer.Print("items = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Items, printer);printer.Println();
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
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetBriefMetadata>> ReadRdNuGetBriefMetadataList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(JetBrains.Rider.Model.RdNuGetBriefMetadata.Read);
	
		/// <summary>
		/// Reads the title, then the list built element by element with RdNuGetBriefMetadata.Read.
		/// This matches the order in Write.
		/// </summary>
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdNuGetPackages> Read = (ctx, reader) =>
		{
			string _title = reader.ReadString();
			System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetBriefMetadata> _items = ReadRdNuGetBriefMetadataList(ctx, reader);
			return new RdNuGetPackages(_title, _items);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetBriefMetadata>> WriteRdNuGetBriefMetadataList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(JetBrains.Rider.Model.RdNuGetBriefMetadata.Write);
	
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdNuGetPackages> Write = (ctx, writer, value) =>
		{
			writer.Write(value.Title);
			// Each element is written with RdNuGetBriefMetadata.Write, so a change to that type's
			// field order changes this stream too.
			WriteRdNuGetBriefMetadataList(ctx, writer, value.Items);
		};
	}
}
