/*
 * Substructure whose stage runs oVnj with the owner's HVCn and kVCs. During the layout, a
 * predicate under the key RadialTreeSubstructure.TREE_ROOT is true only for the node returned by
 * the owner's a, and the key is removed again afterwards.
 */
namespace qAP9
{
	internal class QVL9 : YVCL
	{
		internal QVL9(Cqsf nodes, LqyC graph, double spacing, double distance, bool enabled) : base(nodes, graph, spacing, distance, enabled)
		{
		}

		internal override IVCf CjWs()
		{
			return new rVLU(this);
		}

		internal class rVLU : IVCf
		{
			private readonly QVL9 owner;

			protected internal override void yjWw(LqyC graph)
			{
				rAp6 root = owner.a(graph, this);
				graph.ujeh("RadialTreeSubstructure.TREE_ROOT", new RootPredicate(root));
				new oVnj(owner.HVCn, owner.kVCs).ApplyLayout(graph);
				graph.Ijbk("RadialTreeSubstructure.TREE_ROOT");
			}

			internal rVLU(QVL9 owner)
			{
				this.owner = owner;
			}
		}

		private sealed class RootPredicate : DataProviderBase
		{
			private readonly rAp6 root;

			internal RootPredicate(rAp6 root)
			{
				this.root = root;
			}

			public override bool GetBool(object item)
			{
				return item.Equals(root);
			}
		}
	}
}
