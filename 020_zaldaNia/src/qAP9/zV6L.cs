/*
 * Groups edges in a list with a capacity and a time value, refreshing OV6s as an array of the list
 * after every add.
 */
namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;


	internal class zV6L
	{
		public Phhn dV6n;
		public Edge[] OV6s;
		public int CV6a;
		public int XV6D;
		public int qV68;

		public zV6L(int capacity)
		{
			// OV6s stays null here until the first a(Edge) call.
			dV6n = new Phhn();
			CV6a = capacity;
		}

		public zV6L(Edge edge, int capacity)
		{
			dV6n = new Phhn();
			CV6a = capacity;
			dV6n.Add(edge);
			OV6s = (Edge[])dV6n.fqOd(new Edge[1]);
		}


		public virtual int a()
		{
			return CV6a;
		}

		public virtual void a(int capacity)
		{
			CV6a = capacity;
		}

		public virtual void a(Edge edge)
		{
			dV6n.Add(edge);
			OV6s = (Edge[])dV6n.fqOd(new Edge[dV6n.Count]);
		}

		public virtual fqJR b()
		{
			return dV6n.thhs();
		}

		public virtual Edge[] c()
		{
			return OV6s;
		}

		public virtual int d()
		{
			return XV6D;
		}

		public virtual void b(int time)
		{
			XV6D = time;
		}
		public virtual Edge b(Edge edge)
		{
			// Acts as the other edge of a two-edge group: given either one, it returns its
			// partner.
			if (OV6s[0] != edge)
			{
				return OV6s[0];
			}
			return OV6s[1];
		}

	}

}
