namespace qAP9
{
	/// <summary>Helper class to compute forces between a pair.</summary>
	/// <remarks>
	/// Helper class to compute forces between a pair.
	/// Has to be passed the two representatives such that equilibrium distance and the magnitude
	/// of repulsive force can be computed as well as the spring force during execution.
	/// </remarks>
	internal class iVo6
	{
		private hVXE first;

		private hVXE second;

		private double equilibriumDistance;

		private double repulsionCoefficient;

		private double repulsiveForce;

		internal iVo6(hVXE first, hVXE second)
		{
			this.first = first;
			this.second = second;
		}

		/// <summary>Sets first node of pair to combine.</summary>
		/// <remarks>Sets first node of pair to combine. Can be necessary if node data is relabeled during combination.
		/// 	</remarks>
		internal virtual void a(hVXE node)
		{
			first = node;
		}

		/// <summary>Sets second node of pair to combine.</summary>
		/// <remarks>Sets second node of pair to combine. Can be necessary if node data is relabeled during combination.
		/// 	</remarks>
		internal virtual void b(hVXE node)
		{
			second = node;
		}

		/// <returns>Calculated equilibrium distance for this pair.</returns>
		public virtual double a()
		{
			return equilibriumDistance;
		}

		/// <returns>Calculated repulsive force for this pair.</returns>
		public virtual double b()
		{
			return repulsiveForce;
		}

		/// <returns>Precomputed coefficient used during repulsive force computation.</returns>
		public virtual double c()
		{
			return repulsionCoefficient;
		}

		/// <returns>First node of current pair.</returns>
		public virtual hVXE d()
		{
			return first;
		}

		/// <returns>Second node of current pair.</returns>
		public virtual hVXE e()
		{
			return second;
		}

		public virtual void f()
		{
			double distance = Vjew();
			if (first.l() && second.l())
			{
				equilibriumDistance = distance;
			}
			else if (hVXE.c(first, second))
			{
				double scale = System.Math.Min(ComputeScaleFactor(first, second), 1.5);
				equilibriumDistance = System.Math.Max(distance * scale + 1.0, distance + 2.0);
			}
			else
			{
				equilibriumDistance = distance;
			}
			repulsionCoefficient = 1.0 / (equilibriumDistance * equilibriumDistance);
		}

		/// <summary>
		/// Heuristic to choose the equilibrium distance scale factor from the extents of both
		/// representatives relative to their offsets
		/// </summary>
		/// <param name="firstNode">first representative of pair</param>
		/// <param name="secondNode">second representative of pair</param>
		private static double ComputeScaleFactor(hVXE firstNode, hVXE secondNode)
		{
			double deltaK = firstNode.k() - secondNode.k();
			double firstRatio;
			if (deltaK != 0.0)
			{
				firstRatio = (firstNode.n() + secondNode.n()) / (2.0 * System.Math.Abs(deltaK));
			}
			else
			{
				firstRatio = 1.5;
			}
			double deltaJ = firstNode.j() - secondNode.j();
			double secondRatio;
			if (deltaJ != 0.0)
			{
				secondRatio = (firstNode.m() + secondNode.m()) / (2.0 * System.Math.Abs(deltaJ));
			}
			else
			{
				secondRatio = 1.5;
			}
			return System.Math.Max(1.0, System.Math.Min(firstRatio, secondRatio));
		}

		/// <returns>Distance between represented vertices of this pair.</returns>
		public virtual double Vjew()
		{
			double dx = first.k() - second.k();
			double dy = first.j() - second.j();
			return System.Math.Sqrt(dx * dx + dy * dy);
		}

		/// <returns>Computes and returns repulsive force induces by represented vertices of this pair.</returns>
		public virtual double BjeZ()
		{
			double deviation = Vjew() - equilibriumDistance;
			return repulsiveForce = repulsionCoefficient * deviation * deviation;
		}

		/// <param name="node">Reference to one representative of the pair.</param>
		/// <returns>The second representative if <tt>node</tt> is the first one, the first representative otherwise.</returns>
		public virtual hVXE c(hVXE node)
		{
			if (!ReferenceEquals(first, node))
			{
				return first;
			}
			return second;
		}
	}
}
