/*
 * Defines ImageSourceId, a key made of an icon theme, an integer id and a scale, with value
 * equality and a fixed three-int wire layout. It also defines ImageSourceCache, a bindable model
 * that maps such keys to byte arrays and carries a task handler taking an ImageSourceId and
 * yielding a byte array. The public ImageSourceCache constructor creates an empty map with
 * OptimizeNested set and a fresh handler. Read and Write move both members through the stream, map
 * first, then handler. Because ImageSourceId compares all three fields, separately built ids with
 * equal fields select the same map entry.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Tasks.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
	public class ImageSourceId : IEquatable<ImageSourceId>, IPrintable
	{
		public ModelIconTheme IconTheme { get; private set; }
		public int Id { get; private set; }
		public int Scale { get; private set; }
		
		/// <summary>
		/// There are no argument checks: all three values are accepted as given, including zero or
		/// negative id and scale.
		/// </summary>
		public ImageSourceId(ModelIconTheme iconTheme, int id, int scale)
		{
			
			IconTheme = iconTheme;
			Id = id;
			Scale = scale;
		}
		public void Print(PrettyPrinter printer)
		{
			printer.Println("ImageSourceId (");
			using (printer.IndentCookie())
			{
				printer.Print("iconTheme = "); IconTheme.PrintEx(printer);
				printer.Println();
				printer.Print("id = "); Id.PrintEx(printer);
				printer.Println();
				printer.Print("scale = "); Scale.PrintEx(printer);
				printer.Println();
			}
			printer.Print(")");
		}
		
		//custom serializers
		public static ImageSourceId Read(SerializationCtx ctx, UnsafeReader reader)
		{
			// The theme travels as its int value and is cast back without validation, so any int
			// read from the stream becomes a ModelIconTheme.
			ModelIconTheme iconTheme = (ModelIconTheme)reader.ReadInt32();
			var id = reader.ReadInt();
			var scale = reader.ReadInt();
			return new ImageSourceId(iconTheme, id, scale);
		}
		
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, ImageSourceId value)
		{
			writer.Write((int)value.IconTheme);
			writer.Write(value.Id);
			writer.Write(value.Scale);
		}
		
		//hash code trait
		public override int GetHashCode()
		{
			unchecked
			{
				var __r = 0;
				// Example: theme 1, id 5 and scale 2 give 1*397 = 397, then 397 ^ 5 = 392, then
				// 392*397 = 155624, and finally 155624 ^ 2 = 155626.
				__r = __r * 397 ^ (int) IconTheme;
				__r = __r * 397 ^ Id.GetHashCode();
				__r = __r * 397 ^ Scale.GetHashCode();
				return __r;
			}
		}
		//equality trait
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((ImageSourceId) obj);
		}
		//equality trait
		public bool Equals(ImageSourceId other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// Equals compares exactly the three fields that GetHashCode folds, so equal ids always
			// produce equal hash codes.
			return IconTheme == other.IconTheme &&
			       Id == other.Id &&
			       Scale == other.Scale;
		}
	}
	
	public class ImageSourceCache : RdBindableBase
	{
		[NotNull] private readonly RdMap<ImageSourceId, byte[]> _idToSourceNodeMap;
		[NotNull] private readonly RdTaskHandler<ImageSourceId, RdEmptyTaskStatus, byte[]> _downloadIcon;
		
		/// <summary>
		/// The map is exposed through IViewableMap rather than as the RdMap held in the field.
		/// </summary>
		[NotNull] public IViewableMap<ImageSourceId, byte[]> IdToSourceNodeMap => _idToSourceNodeMap;
		/// <summary>
		/// The handler is exposed as IRdTaskHandler&lt;ImageSourceId, byte[]&gt;, which hides the
		/// RdEmptyTaskStatus type argument of the concrete field.
		/// </summary>
		[NotNull] public IRdTaskHandler<ImageSourceId, byte[]> DownloadIcon => _downloadIcon;
		
		internal ImageSourceCache([NotNull] RdMap<ImageSourceId, byte[]> idToSourceNodeMap, [NotNull] RdTaskHandler<ImageSourceId, RdEmptyTaskStatus, byte[]> downloadIcon)
		{
			if (idToSourceNodeMap == null) throw new ArgumentNullException("idToSourceNodeMap");
			if (downloadIcon == null) throw new ArgumentNullException("downloadIcon");
			_idToSourceNodeMap = idToSourceNodeMap;
			_downloadIcon = downloadIcon;
		}
		/// <summary>
		/// OptimizeNested is set only on the map created here. Read passes the map it reads
		/// straight to the internal constructor without setting it.
		/// </summary>
		public ImageSourceCache() : this(new RdMap<ImageSourceId, byte[]>{OptimizeNested = true}, new RdTaskHandler<ImageSourceId, RdEmptyTaskStatus, byte[]>()){}
		protected override void Init(Lifetime lifetime)
		{
			_idToSourceNodeMap.Bind(lifetime, this, "idToSourceNodeMap");
			_downloadIcon.Bind(lifetime, this, "downloadIcon");
		}
		
		public override void Identify(IIdentities ids)
		{
			_idToSourceNodeMap.Identify(ids);
			_downloadIcon.Identify(ids);
		}
		
		public override void Print(PrettyPrinter printer)
		{
			printer.Println("ImageSourceCache (");
			using (printer.IndentCookie())
			{
				printer.Print("idToSourceNodeMap = "); _idToSourceNodeMap.PrintEx(printer);
				printer.Println();
				printer.Print("downloadIcon = "); _downloadIcon.PrintEx(printer);
				printer.Println();
			}
			printer.Print(")");
		}
		
		//reader preparation
		public static ImageSourceCache Read(SerializationCtx ctx, UnsafeReader reader)
		{
			// The map is read before the handler, matching the order in Write.
			var idToSourceNodeMap = RdMap<ImageSourceId, byte[]>.Read(ctx, reader);
			var downloadIcon = RdTaskHandler<ImageSourceId, RdEmptyTaskStatus, byte[]>.Read(ctx, reader);
			return new ImageSourceCache(idToSourceNodeMap, downloadIcon);
		}
		
		//writer preparation
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, ImageSourceCache value)
		{
			RdMap<ImageSourceId, byte[]>.Write(ctx, writer, value._idToSourceNodeMap);
			RdTaskHandler<ImageSourceId, RdEmptyTaskStatus, byte[]>.Write(ctx, writer, value._downloadIcon);
		}
	}
}
