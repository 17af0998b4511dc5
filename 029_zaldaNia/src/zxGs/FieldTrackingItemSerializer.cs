/*
 * Write context that routes each item through Y0LF with a DVWL tracker. An item that the tracker
 * reports as bVPx.Item is skipped. Any other item is written by the base in a child context that
 * records it under SeenItemProperty, so a nested Y0LF call for the same object goes straight to
 * the base. Its output writer is a NullWriter, whose overrides do nothing and return the writer
 * itself.
 */
using System.Xml.Linq;

namespace zxGs {
	/// <summary>
	/// Write context that tracks the item currently being serialized.
	/// </summary>
	internal sealed class TrackingWriteContext : M3ui {
		[Fxfb]
		private readonly DVWL itemTracker;
    
		[Fxfb]
		private static readonly SxfK<object> SeenItemProperty =
				new SxfK<object>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.SeenItem", null);
    
    
		public TrackingWriteContext([Fxfb] exai parent, 
				[Fxfb] DVWL itemTracker) : 
				base(parent) {
			this.v0iU(kxfZ.hxfp, 1);
			this.v0iU(kxfZ.axfN, S3Di.Graphml);
			this.h0CR<zVWI>(itemTracker);
			this.itemTracker = itemTracker;
			o3u2(new NullWriter());
		}

		public override void Y0LF<T>(
				exai context,
				T item) {
			object current = item;
			object tracked = item;
			if(current == null) {
				base.Y0LF(context, item);
				return;
			} 
			kxfZ.pVEW info = context.i0Ln<kxfZ.pVEW>(kxfZ.qxf7);
			// When info.b() is this very item, info.a() becomes the tracked object instead, and
			// the tracker is given both through FVWr.
			if (info.b() != null && info.b() == current) {
				tracked = info.a();
				itemTracker.FVWr(context, tracked, info.b());
			}
			// Same tracked object as the enclosing call, so the tracker is not asked a second
			// time.
			if(context.i0Ln<object>(SeenItemProperty) == tracked) {
				base.Y0LF(context, item);
				return;
			}
			if (tracked == null || itemTracker.x06e(context, tracked) == bVPx.Item) {
				return;
			}
			// The marker is set on a fresh child context, so it only applies to calls made beneath
			// this one.
			M3ui child = new M3ui(context);
			child.v0iU(SeenItemProperty, tracked);
			base.Y0LF(child, item);
		}
	}
    
	/// <summary>
	/// Writer that discards all output.
	/// </summary>
	internal sealed class NullWriter : xVEy {
		public override Xxa2 e0yM() {
			return this;
		}

		public override Xxa2 R0yw(string text) {
			return this;
		}

		public override void y0yx() {
		}

		internal override void x068(string prefix, string localName, string namespaceUri) {
		}

		internal override void x068(string localName, string namespaceUri) {
		}

		internal override void O06a(string prefix, string localName, string namespaceUri, string value) {
		}

		internal override void R06f() {
		}

		public override Xxa2 V0yS(string target, string data) {
			return this;
		}

		public override Xxa2 H0yg(
				XDocument document) {
			return this;
		}
		public override Xxa2 x0y0(string text) {
			return this;
		}

		public override Xxa2 C0yG(string content) {
			return this;
		}

		public override void e0yB() {
		}
	}
}
