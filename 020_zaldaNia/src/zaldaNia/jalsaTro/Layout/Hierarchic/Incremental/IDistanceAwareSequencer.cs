/*
 * Contract for ordering nodes within layers, with a second method that also receives an
 * IDrawingDistanceCalculator.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IDistanceAwareSequencer
	{
		void Sequence(LayoutGraph graph, ILayoutDataProvider layoutDataProvider,
			ILayerList layers);

		void SequenceWithDistances(
			LayoutGraph graph, ILayoutDataProvider layoutDataProvider, 
			ILayerList layers, IDrawingDistanceCalculator drawingDistanceCalculator);
	}
}
