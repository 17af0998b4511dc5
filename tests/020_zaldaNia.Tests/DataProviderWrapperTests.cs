using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The wrapper that lays a layouter's own data over the provider that a user registered under a key.
	/// </summary>
	public class DataProviderWrapperTests
	{
		[Test]
		public void AValueWrittenThroughTheMapViewIsReadBackInPlaceOfTheUsersValue()
		{
			var graph = new DefaultLayoutGraph();
			Node node = graph.CreateNode();
			INodeMap userData = graph.CreateNodeMap();
			userData.Set(node, "user");
			graph.AddDataProvider("placer", userData);

			DataProviderWrapper wrapper = DataProviderWrapper.WrapNodeProvider(graph, "placer");
			wrapper.DataMapView.Set(node, "layouter");

			Assert.That(wrapper.DataMapView.Get(node), Is.EqualTo("layouter"));
			Assert.That(graph.GetDataProvider("placer").Get(node), Is.EqualTo("layouter"));
		}
	}
}
