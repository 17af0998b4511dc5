using System;
using System.Collections;
using zaldaNia.Algorithms;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Computes the shape of a subtree by arranging the shapes of the children's subtrees
	/// in a rectangle next to the shape of the root.
	/// </summary>
	public class zlGI : PlG4, ClPA, cAUo
	{
		/// <summary>
		/// Instantiates a new <see cref="zlGI"/> instance.
		/// </summary>
		public zlGI()
		{
        }

		internal zlGI(bool fit, double aspectRatio, GlY4 fillStyle, double horizontalSpacing, double verticalSpacing)
		{
			this.alGf = fit;
			ijwS(horizontalSpacing);
			Ojww(verticalSpacing);
			Ijwz(aspectRatio);
			HjZV(fillStyle);
		}

		protected internal override hl3A bjby([NotNull] rAp6 child)
		{
			if (!alGf)
			{
				return hl3A.TopAndLeft;
			}
			else
			{
				return hl3A.None;
			}
		}

		[NotNull]
        protected override IlmA.nlpX njbw(
            [NotNull] rAp6 localRoot,
            hl3A a)
		{
			double r = elGw*0.5; //half of the horizontal spacing
			double q = KlGZ*0.5; //half of the vertical spacing
			IlmA.nlpX polygon = Tjbz(localRoot);
			if (localRoot.XApW() != 0)
			{
				DqDb[] boxes = new DqDb[localRoot.XApW()];
				DqDb size = new DqDb();
				int c = 0;
				for (zaldaNia.Algorithms.Edge ae = localRoot.GApt; ae != null; ae = ae.gAyd)
				{
					rAp6 child = ae.Target;
					IlmA.nlpX childPolygon = SjiH(child);
					YlPH.Pj2h(ae).tjeT();
					DqDb bounds = childPolygon.SlpZ;
					if (alGf)
					{
						boxes[c++] = new DqDb(0d, 0d, bounds.Aj2A + elGw, bounds.Vj2V + KlGZ);
					}
					else
					{
						boxes[c++] = new DqDb(0d, 0d, bounds.Vj2V + KlGZ, bounds.Aj2A + elGw);
					}
				}

				if (alGf)
				{
					VlAI.PlVg(boxes, size, DlGy, (pqzH) dlGS);
				}
				else
				{
					VlAI.PlVg(boxes, size, 1d / DlGy, (pqzH) dlGS);
				}

				if (alGf)
				{
					polygon.zlpa(-polygon.Nl9h() + size.X - r, -polygon.Fl9G() + size.Y - q);
				}
				else
				{
					polygon.zlpa(-polygon.Nl9h() + size.Y - r, -polygon.Fl9G() + size.X - q);
				}

				c = 0;
				for (zaldaNia.Algorithms.Edge ae = localRoot.GApt; ae != null; ae = ae.gAyd)
				{
					rAp6 child = ae.Target;
					IlmA.nlpX childPolygon = SjiH(child);
					DqDb box = boxes[c++];
					if (alGf)
					{
						childPolygon.zlpa(-childPolygon.kl9A() + box.LqDN + r, -childPolygon.il9q() + box.xqD7 + q);
					}
					else
					{
						childPolygon.zlpa(-childPolygon.kl9A() + box.xqD7 + r, -childPolygon.il9q() + box.LqDN + q);
					}

					RAY7 path = YlPH.Pj2h(ae);
					path.tjeT();
					if (alGf)
					{
						path.ojeF(YlPH.ajbS(ae).rhp3, box.xqD7);
						path.ojeF(childPolygon.wlpy(), box.xqD7);
					}
					else
					{
						path.ojeF(box.xqD7, YlPH.ajbS(ae).LhpO);
						path.ojeF(box.xqD7, childPolygon.tlp4());
					}

					childPolygon.plpr(path);
					childPolygon.BlpC(YlPH, ae);
					polygon.Ulpn(childPolygon);
				}
			}

			if (localRoot.YAp5() > 0)
			{
				fhpl connector = YlPH.wjaN(localRoot.CApn);
				if (a == hl3A.Top)
				{
					polygon.flpK(connector.rhp3, polygon.il9q() - q);
					polygon.vlpJ();
				}
				else if (a == hl3A.Left)
				{
					polygon.flpK(polygon.kl9A() - r, connector.LhpO);
					polygon.vlpJ();
				}
			}

			return polygon;
		}

		/// <summary>
        /// Gets or sets whether the children are arranged with the given aspect ratio.
        /// </summary>
        /// <remarks>
        /// If <c>false</c>, width and height of the children are swapped for the arrangement and the inverse aspect ratio is used.
        /// The default is <c>false</c>.
        /// </remarks>
        public virtual bool Ejwa
        {
            get
            {
                return alGf;
            }
            set { alGf = value; }
        }

		/// <summary>
		/// Gets the vertical spacing around each child.
		/// </summary>
		/// <remarks>
        /// The default is <c>40</c>.
		/// </remarks>
		/// <value>The vertical spacing.</value>
		///<seealso cref="Ojww"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Fjwf()
		{
			return KlGZ;
		}

		/// <summary>
		/// Sets the vertical spacing around each child.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// The specified value is lower than zero.
		/// </exception>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Ojww(double a)
		{
			if (a < 0)
			{
				throw new System.ArgumentException();
			}
			KlGZ = a;
		}

		/// <summary>
		/// Gets the horizontal spacing around each child.
		/// </summary>
		/// <remarks>
		/// The default is <c>40</c>.
        /// </remarks>
        /// <value>
        /// The horizontal spacing.
        /// </value>
        ///<seealso cref="ijwS"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Ljwy()
		{
			return elGw;
		}

		/// <summary>
		/// Sets the horizontal spacing around each child.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// The specified value is lower than zero.
		/// </exception>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void ijwS(double a)
		{
			if (a < 0)
			{
				throw new System.ArgumentException();
			}
			elGw = a;
		}

		/// <summary>
		/// Gets the aspect ratio of the arrangement of the children.
		/// </summary>
		/// <remarks>
        /// The default is <c>1</c>.
		/// </remarks>
		/// <value>
		/// The aspect ratio.
		/// </value>
        ///<seealso cref="Ijwz"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double fjwQ()
		{
			return DlGy;
		}

		/// <summary>
		/// Sets the aspect ratio of the arrangement of the children.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// The specified value is not greater than zero.
		/// </exception>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Ijwz(double a)
		{
			if (a <= 0.0)
			{
				throw new System.ArgumentException();
			}
			DlGy = a;
		}

		/// <summary>
		/// Gets the fill style used for the arrangement of the children.
		/// </summary>
        /// <value>
        /// The fill style.
        /// </value>
        ///<seealso cref="HjZV"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual GlY4 SjZA()
		{
			return (GlY4) dlGS;
		}

		/// <summary>
		/// Sets the fill style used for the arrangement of the children.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// The specified value is unknown.
		/// </exception>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void HjZV(GlY4 a)
		{
			sbyte b = (sbyte)a;
			if (b >= 1 && b <= 4)
			{
				dlGS = (sbyte)a;
			}
			else
			{
				throw new System.ArgumentException("Unknown fill style: " + b.ToString());
			}
		}

		[NotNull]
		public virtual IComparer<object> ijiO()
		{
			return new WlYV.dlY0(!Ejwa);
		}

		// configurable properties
		bool alGf = false;
		double elGw = 40;
		double KlGZ = 40;
		double DlGy = 1d;
        sbyte dlGS = 1;
	}
}
