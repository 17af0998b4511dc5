using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The swapper that a layouter uses to put its own data providers under the graph's keys for a run and the
	/// user's back afterwards.
	/// </summary>
	public class DataProviderSwapperTests
	{
		[Test]
		public void AKeySetTwiceGetsTheUsersProviderBack()
		{
			var graph = new Graph();
			IDataAccessor user = DataProviderFactory.CreateConstantDataProvider("user");
			graph.AddDataProvider("key", user);
			var swapper = new DataProviderFactory.DataProviderSwapper(graph);
			swapper.SetProvider("key", DataProviderFactory.CreateConstantDataProvider("first"));
			swapper.SetProvider("key", DataProviderFactory.CreateConstantDataProvider("second"));

			swapper.RestoreProviders();

			Assert.That(graph.GetDataProvider("key"), Is.SameAs(user));
		}
	}
}
