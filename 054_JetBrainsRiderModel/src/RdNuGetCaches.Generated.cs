/*
 * Exposes a reactive pair over RdFramework: a void signal for reloading and a string-keyed map of
 * cache folders. The public constructor creates both members fresh, while the private one serves
 * Read, which wraps members already decoded from the stream. Init binds each member to this object
 * under a fixed name with the given lifetime, and Identify gives each member an id. Write sends
 * the signal before the map, and Read decodes them in that same order. Outside code sees the
 * members only through interfaces.
 */
#pragma warning disable 1591
using JetBrains.Platform.RdFramework.Base;

namespace JetBrains.Rider.Model
{
  public class RdNuGetCaches : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
		/// <summary>
		/// Readonly and set once in the constructor, so Init, Identify, Print and Write all work on
		/// the same instances.
		/// </summary>
		[JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdVoidSignal _Reload;
		[JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdMap<string, JetBrains.Rider.Model.RdNuGetCacheFolder> _Folders;
		
		[JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IVoidSink Reload { get { return _Reload; } }
		[JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IViewableMap<string, JetBrains.Rider.Model.RdNuGetCacheFolder> Folders { get { return _Folders; } }
		
		/// <summary>
		/// Private, so members can only come from Read, which supplies decoded ones, or from the
		/// public constructor, which makes new ones.
		/// </summary>
		private RdNuGetCaches([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdVoidSignal reload, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdMap<string, JetBrains.Rider.Model.RdNuGetCacheFolder> folders)
		{
			if (reload == null) throw new System.ArgumentNullException("reload");
			if (folders == null) throw new System.ArgumentNullException("folders");
			
			_Reload = reload;
			_Folders = folders;
		}
		
		/// <summary>
		/// Map keys use the string serializers and values use RdNuGetCacheFolder.Read and Write.
		/// These are the same four delegates that Read passes when it decodes the map.
		/// </summary>
		public RdNuGetCaches() : this(new JetBrains.Platform.RdFramework.Impl.RdVoidSignal(), new JetBrains.Platform.RdFramework.Impl.RdMap<string, JetBrains.Rider.Model.RdNuGetCacheFolder>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString, JetBrains.Rider.Model.RdNuGetCacheFolder.Read, JetBrains.Rider.Model.RdNuGetCacheFolder.Write))
		{
		}
    
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      // Each member is bound under this parent with its own fixed name, using the lifetime passed
      // to Init.
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Reload, lifetime, this, "reload");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Folders, lifetime, this, "folders");
    }
    
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      // Handles the same two members in the same order as Init.
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Reload, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Folders, ids);
    }
    
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("RdNuGetCaches (");
			using (printer.IndentCookie())
			{
				printer.Print("reload = "); _Reload.PrintEx(printer); printer.Println();
				printer.Print("folders = "); _Folders.PrintEx(printer); printer.Println();
			}
			printer.Print(")");
		}

		public override string ToString()
		{
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
    
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNuGetCaches> Read = (ctx, reader) =>
    {
      var reload = JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Read(ctx, reader);
      // Reads the map with the same key and value serializers that the public constructor uses, so
      // a decoded map is set up like a newly built one.
      var folders = JetBrains.Platform.RdFramework.Impl.RdMap<string, JetBrains.Rider.Model.RdNuGetCacheFolder>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString, JetBrains.Rider.Model.RdNuGetCacheFolder.Read, JetBrains.Rider.Model.RdNuGetCacheFolder.Write);
      return new RdNuGetCaches(reload, folders);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNuGetCaches> Write = (ctx, writer, value) =>
    {
      // Writes reload before folders, which is the order Read decodes them in.
      JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Write(ctx, writer, value._Reload);
      JetBrains.Platform.RdFramework.Impl.RdMap<string, JetBrains.Rider.Model.RdNuGetCacheFolder>.Write(ctx, writer, value._Folders);
    };
  }
}
#pragma warning restore 1591
