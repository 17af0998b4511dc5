using System;
using System.Globalization;

namespace qAP9
{

	/// <summary>
	/// Settings for the space that is kept between a node and the edges attached to it.
	/// <para>
	/// Each side of a node has its own halo amount. A halo amount must be a finite,
	/// non-negative number.
	/// </para>
	/// </summary>
	public sealed class Wlql
	{
		/// <summary>
		/// The data provider key used to register an instance of this class with a graph. </summary>
		[NotNull]
		public static readonly ThhK<Wlql> LlqP = new ThhK<Wlql>(typeof(Wlql), "NodeHalo", "NodeHaloDpKey");

		/// <summary>
		/// A node halo where all values are <c>0</c>.
		/// </summary>
		[NotNull]
		public static readonly Wlql Alqj = Create(0.0);

		/// <summary>
		/// The top halo amount.
		/// </summary>
		public readonly double ilqY;
		/// <summary>
		/// The left halo amount.
		/// </summary>
		public readonly double plqu;
		/// <summary>
		/// The bottom halo amount.
		/// </summary>
		public readonly double Mlq3;
		/// <summary>
		/// The right halo amount.
		/// </summary>
		public readonly double ilqO;

		/// <summary>
		/// Instantiates a new node halo.
		/// <para>
		/// Use the factory methods to obtain an instance of this class.
		/// </para>
		/// </summary>
		/// <param name="b"> the top halo amount. </param>
		/// <param name="c"> the left halo amount. </param>
		/// <param name="d"> the bottom halo amount. </param>
		/// <param name="e"> the right halo amount. </param>
		private Wlql(double b, double c, double d, double e)
		{
			ilqY = b;
			plqu = c;
			Mlq3 = d;
			ilqO = e;
		}

		/// <summary>
		/// Creates a new instance with the specified top, left, bottom and right halo amounts.
		/// </summary>
		/// <param name="top"> the top halo amount. </param>
		/// <param name="left"> the left halo amount. </param>
		/// <param name="bottom"> the bottom halo amount. </param>
		/// <param name="right"> the right halo amount. </param>
		/// <exception cref="ArgumentException"> if a specified value is negative, infinite or not a number </exception>
		[NotNull]
		public static Wlql Create(double top, double left, double bottom, double right)
		{
			CheckAmount(top);
			CheckAmount(left);
			CheckAmount(bottom);
			CheckAmount(right);

			return new Wlql(top, left, bottom, right);
		}

		/// <summary>
		/// Creates a new instance with the same halo amount for all sides.
		/// </summary>
		/// <param name="value"> the amount for all sides. </param>
		/// <exception cref="ArgumentException"> if the specified value is negative, infinite or not a number </exception>
		[NotNull]
		public static Wlql Create(double value)
		{
			CheckAmount(value);
			return new Wlql(value, value, value, value);
		}

		private static void CheckAmount(double value)
		{
			if ((double.IsInfinity(value)) || (double.IsNaN(value)) || value < 0)
			{
				throw new System.ArgumentException("Invalid NodeHalo: " + value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets whether the specified graph has a node halo data provider registered.
		/// <para>
		/// If this method returns <c>false</c>, a call to <see cref="xlqR"/> will return the
		/// zero halo (<see cref="Alqj"/>).
		/// </para>
		/// </summary>
		/// <param name="graph"> the graph </param>
		/// <returns> whether a data provider was found with the specified graph </returns>
		public static bool nlqh([NotNull] LqyC graph)
		{
			return graph.ijb7(LlqP) != null;
		}

		/// <summary>
		/// Returns the node halo that is registered with the specified graph for the given node.
		/// <para>
		/// <see cref="Alqj"/> is returned if no data provider has been registered or it holds
		/// no halo for the given node.
		/// </para>
		/// </summary>
		/// <param name="graph"> the graph </param>
		/// <param name="node"> the node for which to get the halo </param>
		/// <returns> the halo as specified or <see cref="Alqj"/> if none could be found
		/// </returns>
		[NotNull]
		public static Wlql xlqR([NotNull] LqyC graph, [NotNull] rAp6 node)
		{
			IDataProvider map = graph.ijb7(LlqP);
			if (map != null)
			{
				Wlql halo = (Wlql) map.Get(node);
				if (halo != null)
				{
					return halo;
				}
			}
			return Alqj;
		}

		/// <summary>
		/// Builds a node rectangle that includes the node halo.
		/// </summary>
		/// <param name="graph"> the graph that is laid out </param>
		/// <param name="node"> the node </param>
		/// <returns> the node rectangle that includes the node halo </returns>
		[NotNull]
		public static vAxE hlqG([NotNull] LqyC graph, [NotNull] rAp6 node)
		{
			eAYX b = graph.yj2l(node);
			Wlql halo = xlqR(graph, node);
			return new vAxE(b.X - halo.plqu, b.Y - halo.ilqY, b.Aj2A + halo.plqu + halo.ilqO, b.Vj2V + halo.ilqY + halo.Mlq3);
		}

		public override bool Equals(object b)
		{
			if (this == b)
			{
				return true;
			}
			if (b == null || !GetType().Equals(b.GetType()))
			{
				return false;
			}

			Wlql halo = (Wlql) b;
			return Mlq3.Equals(halo.Mlq3) && plqu.Equals(halo.plqu) && ilqY.Equals(halo.ilqY) && ilqO.Equals(halo.ilqO);
		}

		public override int GetHashCode()
		{
			int result;
			long temp;
			temp = gqw7.f(ilqY);
			result = (int)(temp ^ (temp >> 32));
			temp = gqw7.f(plqu);
			result = 31 * result + (int)(temp ^ (temp >> 32));
			temp = gqw7.f(Mlq3);
			result = 31 * result + (int)(temp ^ (temp >> 32));
			temp = gqw7.f(ilqO);
			result = 31 * result + (int)(temp ^ (temp >> 32));
			return result;
		}
	}

}
