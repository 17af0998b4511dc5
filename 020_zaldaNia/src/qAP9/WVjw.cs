/*
 * Planarizes the graph of a planar-information object, which eo must set before Mj5v runs. The
 * graph is prepared, then an embedder runs and reports the edges it removed. Those edges are
 * restored and reinserted, optionally with optimization rounds, and the largest face is passed to
 * d. A time budget counted from the start of Mj5v, together with an abort handler, decides whether
 * the configured embedder and the optimization run.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class WVjw : xVYl, WVYh
	{
		public virtual void eo(XV3n h)
		{
			this.planarInformation = h;
		}

		public virtual long a()
		{
			return this.maximumDuration;
		}

		public virtual void ep(long h)
		{
			this.maximumDuration = h;
		}

		public virtual bool b()
		{
			return this.optimize;
		}

		public virtual void a(bool A_0)
		{
			this.optimize = A_0;
		}

		public virtual bool c()
		{
			return this.wrapEmbedder;
		}

		public virtual void b(bool A_0)
		{
			this.wrapEmbedder = A_0;
		}

		public virtual bool d()
		{
			return this.postProcess;
		}

		public virtual void c(bool A_0)
		{
			this.postProcess = A_0;
		}

		public virtual int e()
		{
			return this.optimizationRounds;
		}

		public virtual void a(int A_0)
		{
			this.optimizationRounds = A_0;
		}

		public virtual bool f()
		{
			return this.embedderFlag;
		}

		public virtual void d(bool A_0)
		{
			this.embedderFlag = A_0;
		}

		public virtual int g()
		{
			return this.embedderIterations;
		}

		public virtual void b(int A_0)
		{
			this.embedderIterations = A_0;
		}

		public virtual void Mj5v()
		{
			this.startTime = gqw7.d();
			if (this.planarInformation == null)
			{
				throw new Exception("Forgot to set PlanarInformation!");
			}
			// nYq9 is called here and between later stages with its result ignored; only
			// HasTimeLeft acts on the value it returns.
			this.abortHandler = khli.shl7(this.planarInformation.j());
			this.abortHandler.nYq9();
			IVOu graphPreparer = new IVOu(this.planarInformation);
			graphPreparer.a();
			Phhn originalEdges = new Phhn(this.planarInformation.j().Cjbp());
			kV3T edgeRestorer = new kV3T();
			edgeRestorer.a(this.planarInformation.j());
			VVjk embedder = null;
			// When already aborted or out of time, a combinatorial embedder with default BVuu
			// settings is used instead of the configured one.
			if (!this.HasTimeLeft(this.planarInformation.j()))
			{
				embedder = new wVOG(new BVuu());
			}
			else if (this.wrapEmbedder)
			{
				embedder = new EVj2(this.a(GVuV.Combinatorial));
			}
			else
			{
				embedder = this.a(GVuV.Combinatorial);
			}
			embedder.Dj53(this.planarInformation);
			if (this.postProcess)
			{
				new PVmX().qjoU(this.planarInformation);
			}
			this.abortHandler.nYq9();
			TVYZ edgeInserter = new TVYZ(this.planarInformation);
			Phhn removedEdges = embedder.e();
			graphPreparer.b();
			edgeRestorer.a(this.planarInformation, removedEdges);
			edgeRestorer.a();
			long now = gqw7.d();
			// Budget left, measured from startTime; with the default long.MaxValue maximum it
			// stays very large without overflowing.
			long remainingTime = this.maximumDuration - (now - this.startTime);
			edgeInserter.a(removedEdges);
			edgeInserter.a(remainingTime);
			if (this.optimize && this.HasTimeLeft(this.planarInformation.j()))
			{
				edgeInserter.a(this.optimizationRounds, originalEdges);
				edgeInserter.a(remainingTime);
			}
			this.abortHandler.nYq9();
			VVY4 largestFace = null;
			// Keeps the face with the greatest b().lj5o, and on ties the first one met wins. With
			// no faces, null is passed to d.
			FVuA faces = this.planarInformation.Kj26();
			while (faces.vj5N())
			{
				VVY4 face = faces.eu();
				if (largestFace == null)
				{
					largestFace = face;
				}
				else if (largestFace.b().lj5o < face.b().lj5o)
				{
					largestFace = face;
				}
				faces.fj57();
			}
			this.planarInformation.d(largestFace);
			this.planarInformation.n();
		}

		private bool HasTimeLeft(Graph graph)
		{
			// An abort always means no time left; otherwise graphs under 20 by vAmy, or an
			// unlimited budget, always count as having time.
			if (this.abortHandler.nYq9())
			{
				return false;
			}
			if (graph.vAmy() < 20 || this.maximumDuration == long.MaxValue)
			{
				return true;
			}
			return this.maximumDuration > gqw7.d() - this.startTime;
		}

		public virtual void qj5B()
		{
			this.planarInformation.f();
			this.planarInformation.Yj5E();
		}

		/// <summary>
		/// Combinatorial yields a wVOG set up from embedderFlag and embedderIterations, DepthFirst
		/// yields a DVYR, and any other mode yields null.
		/// </summary>
		protected virtual VVjk a(GVuV A_0)
		{
			GVuV mode = A_0;
			if (mode == GVuV.Combinatorial)
			{
				BVuu settings = new BVuu();
				settings.c(this.embedderFlag);
				settings.a(this.embedderIterations);
				return new wVOG(settings);
			}
			if (mode != GVuV.DepthFirst)
			{
				return null;
			}
			return new DVYR();
		}

		private XV3n planarInformation;

		private int optimizationRounds = -1;

		private bool embedderFlag;

		private int embedderIterations = 30;

		private bool optimize;

		private bool wrapEmbedder;

		private bool postProcess;

		private long maximumDuration = long.MaxValue;

		private long startTime;

		private khli abortHandler;
	}
}
