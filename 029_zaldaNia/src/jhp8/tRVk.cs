/*
 * A node-like contract whose style, style-sharing flag, ports, labels and size are each mapped to
 * a named GraphML property.
 */
using zaldaNia.GraphML;
using zaldaNia.Geometry;

namespace jhp8
{
	public interface tRVk
	{
		[Lh03]
		[GraphML(Name = "Style")]
		VhLs Style { get; set; }

		/// <summary>
		/// This returns a VhLs separately from the Style property.
		/// </summary>
		[Lh03]
		VhLs RYBv();

		[GraphML(Name = "ShareStyleInstance")]
		bool ShareStyleInstance { get; set; }

		[Lh03]
		[GraphML(Name = "Ports")]
		WRVc Ports { get; set; }

		[Lh03]
		[GraphML(Name = "Labels")]
		the0 Labels { get; set; }

		[GraphML(Name = "Size")]
		SizeD Size { get; set; }
	}
}
