using System.Collections.Generic;
using List = qAP9.Lqf3;

namespace qAP9
{
	/// <summary>
	/// Chains a sequence of <see cref="mqZr"/> instances, each one delegating to the next,
	/// the last one delegating to one shared <see cref="jAYF"/>.
	/// </summary>
	internal class rAYp : jAYF
	{

		private IList<object> chain;

		private jAYF scope;

		/// <summary>
		/// Creates a new ChainCaller instance 
		/// </summary>
		/// <param name="connector"></param>
		/// <param name="shared"></param>
		public rAYp(mqZr connector, jAYF shared)
		{
			chain = new List();
			a(connector);
			scope = shared;
		}

		///<summary>
		///Inserts the specified <see cref="mqZr">connector</see> at the start of the chain.
		///</summary>
		/// <param name="connector"></param>
		public virtual void a(mqZr connector)
		{
			chain.Insert(0, connector);
		}


		/// <summary>
		/// Get the current sequence of connectors to subsequently invoke.
		/// </summary>
		/// <returns></returns>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual IList<object> a()
		{
			return chain;
		}

		/// <summary>
		/// Appends the specified <see cref="mqZr">connector</see> to this instance. 
		/// </summary>
		/// <param name="connector">the <see cref="mqZr"/> to add</param>
		public virtual void b(mqZr connector)
		{
			chain.Add(connector);
		}

		public virtual void ApplyLayout([NotNull] LqyC graph)
		{

			for (int i = 0; i < chain.Count - 1; i++)
			{
				GetConnector(i).fjMc = GetConnector(i + 1);
			}

			GetConnector(chain.Count - 1).fjMc = scope;

			GetConnector(0).ApplyLayout(graph);
		}

		/// <param name="index"></param>
		/// <returns></returns>
		private mqZr GetConnector(int index)
		{
			return (mqZr) chain[index];
		}
	}
}
