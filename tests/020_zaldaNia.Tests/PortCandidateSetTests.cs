using NUnit.Framework;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The set of port candidates of a node, which hands out its candidates to the edges that end there.
	/// </summary>
	public class PortCandidateSetTests
	{
		[Test]
		public void TheIteratorHandsOutTheCheapestCandidateFirst()
		{
			var set = new PortCandidateSet();
			PortCandidate dear = PortCandidate.Create(PortDirections.North, 5);
			PortCandidate cheap = PortCandidate.Create(PortDirections.North, 1);
			set.Add(dear);
			set.Add(cheap);

			Assert.That(set.CreateIterator().NextCandidate().PortCandidate, Is.SameAs(cheap));
		}
	}
}
