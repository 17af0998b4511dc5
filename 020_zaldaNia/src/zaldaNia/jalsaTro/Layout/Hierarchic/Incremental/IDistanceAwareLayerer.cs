/*
 * Two preparation entry points over the same graph, data provider and layer list; the second also
 * receives a drawing distance calculator.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public interface IDistanceAwareLayerer {
		void Prepare(LayoutGraph graph, ILayoutDataProvider layoutDataProvider, ILayerList layers);

		void PrepareWithDistances(LayoutGraph graph, ILayoutDataProvider layoutDataProvider, ILayerList layers, IDrawingDistanceCalculator drawingDistanceCalculator);
	}
}
