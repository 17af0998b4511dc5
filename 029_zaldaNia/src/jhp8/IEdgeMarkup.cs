/*
 * GraphML-mapped description of an edge: its ports, labels and style, plus whether the style
 * instance is shared.
 */
using zaldaNia.GraphML;

namespace jhp8
{
	public interface IEdgeMarkup
	{
		[Lh03]
		[GraphML(Name = "Ports")]
		WRVc Ports { get; set; }

		[GraphML(Name = "Labels")]
		[Lh03]
		the0 Labels { get; set; }

		[Lh03]
		[GraphML(Name = "Style")]
		Kh8a Style { get; set; }

		[Lh03]
		Kh8a GetStyle();

		[GraphML(Name = "ShareStyleInstance")]
		bool ShareStyleInstance { get; set; }
	}
}
