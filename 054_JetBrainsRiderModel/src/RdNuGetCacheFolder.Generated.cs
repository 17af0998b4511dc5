/*
 * Holds three required strings, id, title and path, as an immutable record that can be sent over
 * RdFramework. The constructor throws ArgumentNullException for any null argument, so every
 * instance has all three set. Write emits Id, Title and Path in that order, and Read consumes them
 * in the same order before calling the constructor. RdNuGetCaches uses these two delegates as the
 * value serializers of its folders map.
 */
#pragma warning disable 1591
using JetBrains.Platform.RdFramework.Base;

namespace JetBrains.Rider.Model
{
  public class RdNuGetCacheFolder : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
		[JetBrains.Annotations.NotNull] public string Id { get; private set; }
		[JetBrains.Annotations.NotNull] public string Title { get; private set; }
		[JetBrains.Annotations.NotNull] public string Path { get; private set; }
		
		public RdNuGetCacheFolder([JetBrains.Annotations.NotNull] string id, [JetBrains.Annotations.NotNull] string title, [JetBrains.Annotations.NotNull] string path)
		{
			// Arguments are checked in order, so when several are null the exception names the
			// first of id, title and path.
			if (id == null) throw new System.ArgumentNullException("id");
			if (title == null) throw new System.ArgumentNullException("title");
			if (path == null) throw new System.ArgumentNullException("path");
			
			Id = id;
			Title = title;
			Path = path;
		}
    
    /// <summary>
    /// Init and Identify are empty because all three members are plain strings with no reactive
    /// parts.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }
    
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
    }
    
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("RdNuGetCacheFolder (");
			using (printer.IndentCookie())
			{
				printer.Print("id = "); Id.PrintEx(printer); printer.Println();
				printer.Print("title = "); Title.PrintEx(printer); printer.Println();
				printer.Print("path = "); Path.PrintEx(printer); printer.Println();
			}
			printer.Print(")");
		}

		public override string ToString()
		{
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
    
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNuGetCacheFolder> Read = (ctx, reader) =>
    {
      // Uses plain string reads with no nullable wrapper, which fits the constructor's refusal of
      // nulls. The reads must stay in the same order as the writes in Write.
      var id = reader.ReadString();
      var title = reader.ReadString();
      var path = reader.ReadString();
      return new RdNuGetCacheFolder(id, title, path);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNuGetCacheFolder> Write = (ctx, writer, value) =>
    {
      writer.Write(value.Id);
      writer.Write(value.Title);
      writer.Write(value.Path);
    };
  }
}
#pragma warning restore 1591
