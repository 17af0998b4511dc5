namespace qAP9
{
	using GraphBase = zaldaNia.Algorithms.Graph;

	
	/// <summary> Keeps nodes ordered by an associated integer value.
	/// Nodes with equal values are ordered by their index.
	/// Note: This ordering is inconsistent with equals.
	/// </summary>
	internal class Lqay:lqnD
	{
		private NqCc data;
		private bool hasPendingData;
		private GraphBase graph;
		private XqnZ binarySearchTree;
		
		/// <summary> Constructs a new instance whose values are kept in a node map
		/// created by the given graph.
		/// </summary>
		/// <param name="sourceGraph">the graph that provides the node map.
		/// </param>
		public Lqay(GraphBase sourceGraph)
		{
			data = null;
			binarySearchTree = null;
			graph = sourceGraph;
			data = graph.IjbT();
			setData(data);
			hasPendingData = true;
		}
		
		/// <summary> Constructs a new instance whose values are kept in a node map
		/// created by the given graph and inserts all nodes of the graph with
		/// the values of the given provider.
		/// </summary>
		/// <param name="sourceGraph"> the graph that provides the node map and the nodes.
		/// </param>
		/// <param name="values"> the provider of the initial values.
		/// </param>
		public Lqay(GraphBase sourceGraph, IDataProvider values)
		{
			data = null;
			binarySearchTree = null;
			graph = sourceGraph;
			data = graph.IjbT();
			setData(data);
			GbqI enumx = graph.Vjbm();
			while (enumx.vj5N())
			{
				BjnI(enumx.qjnJ, values.GetInt(enumx.qjnJ));
				enumx.fj57();
			}
			hasPendingData = true;
		}
		
		/// <summary> Constructs a new instance that keeps its values in the given map.
		/// </summary>
		/// <param name="values"> the map to use for the values.
		/// </param>
		public Lqay(NqCc values)
		{
			data = null;
			binarySearchTree = null;
			setData(values);
			graph = null;
			hasPendingData = false;
		}
		
		/// <summary> Common functionality for all contructors is collected here.</summary>
		private void  setData(NqCc data)
		{
			this.data = data;
			binarySearchTree = new XqnZ(new Lqay.ValueComparer(data));
		}
		
		/// <summary> Returns true iff no element is contained.</summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool dr()
		{
			return binarySearchTree.d();
		}
		
		/// <summary> Returns true iff the given element is contained.
		/// </summary>
		public virtual bool vjn8(rAp6 node)
		{
			return ((Hqny)binarySearchTree).a(node);
		}
		
		/// <summary> Insert node with the given value.</summary>
		public virtual void BjnI(rAp6 node, int value)
		{
			data.SetInt(node, value);
			binarySearchTree.MjnS(node);
		}
		
		/// <summary> Remove a particular object.
		/// It is a runtime error to pass a null parameter.
		/// </summary>
		public virtual void a(rAp6 node)
		{
			binarySearchTree.hjn4(node);
		}
		
		/// <summary> Returns the first element according to the ordering.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual rAp6 du()
		{
			return (rAp6)binarySearchTree.e();
		}
		
		/// <summary> Returns and removes the first element according to the ordering.
		/// </summary>
		public virtual rAp6 ojnw()
		{
			rAp6 obj = du();
			a(obj);
			return obj;
		}
		
		/// <summary> Update's the node's value to the new value provided.
		/// It is a runtime error to pass a null parameter.
		/// </summary>
		public virtual void Yjnf(rAp6 node, int value)
		{
			binarySearchTree.hjn4(node);
			data.SetInt(node, value);
			binarySearchTree.MjnS(node);
		}
		
		/// <summary> Removes all elements.</summary>
		public virtual void ljnD()
		{
			binarySearchTree.c();
		}
		
		public virtual int BjnZ(rAp6 node)
		{
			return data.GetInt(node);
		}
		
		public virtual void fjny()
		{
			binarySearchTree.c();
			if (hasPendingData)
			{
				graph.Djb6(data);
			}
		}
		
		private sealed class ValueComparer:System.Collections.Generic.IComparer<object>
		{
			private readonly NqCc values;
			public ValueComparer(NqCc values)
			{
				this.values = values;
			}
			public int Compare(object first, object second)
			{
				rAp6 source = (rAp6) first;
				rAp6 target = (rAp6) second;
				int sVal = values.GetInt(source);
				int tVal = values.GetInt(target);
				if (sVal < tVal)
				{
					return - 1;
				}
				else if (sVal > tVal)
				{
					return 1;
				}
				return aA0I.a(source.mApJ(), target.mApJ());
			}
		}
	}
}
