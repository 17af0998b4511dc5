/*
 * Declares one call that assigns layers and receives the ILayerItemFactory for creating layer
 * items.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		public interface ILayerAssigner {
				
				void AssignLayers(LayeredGraph graph, ILayerList layers, IHierarchicDataProvider ldp, ILayerItemFactory itemFactory);
		}
}
