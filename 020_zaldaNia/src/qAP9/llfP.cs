/*
 * Holds layout settings, each read through its own getter and validated by its own setter: four
 * per-side border gap ratios, a minimum distance limited to 0 through 1, a labeling choice stored
 * as a small signed byte, a minimum height, a minimum border gap, a table group node distance, a
 * grid reference and a graph orientation. Most setters throw ArgumentException on bad input before
 * storing anything. SYmZ maps the grid reference into a given orientation by swapping and negating
 * its coordinates.
 */
namespace qAP9
{
	public class llfP
	{
		private double[] borderGapRatio;
		private double minimumHeight;
		private double tableGroupNodeDistance;
		private fhpl gridReference;
		private sbyte graphOrientation;
		private double minimumDistance = 0.5;
		private sbyte labelingStrategy = 2;
		private double minimumBorderGap = 5;

		public llfP()
		{
			// One entry per side index 0 to 3; LYm5 and pYOO index this array directly, so any
			// other side throws IndexOutOfRangeException.
			borderGapRatio = new double[] {0.5, 0.5, 0.5, 0.5};
			gridReference = fhpl.qhp1;
		}

		public virtual void LYm5(int side, double borderGapRatio)
		{
			if (borderGapRatio < 0)
			{
				throw new System.ArgumentException("Border gap ratio must be non-negative: " + borderGapRatio);
			}
			this.borderGapRatio[side] = borderGapRatio;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void bYmW(double borderGapRatio)
		{
			if (borderGapRatio < 0)
			{
				throw new System.ArgumentException("Border gap ratio must be non-negative: " + borderGapRatio);
			}
			// Routes each side through the virtual LYm5, so an override of LYm5 also sees every
			// side set by this method.
			for (int side = 0; side < 4; side++)
			{
				LYm5(side, borderGapRatio);
			}
		}

		public virtual double pYOO(int side)
		{
			return this.borderGapRatio[side];
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double vYmJ()
		{
			return minimumDistance;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void XYmK(double d)
		{
			if (d < 0 || d > 1)
			{
				throw new System.ArgumentException();
			}
			minimumDistance = d;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual MlDg wYmr()
		{
			return (MlDg) labelingStrategy;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void NYmt(MlDg strategy)
		{
			// Only enum values whose numeric value lies from 0 through 3 pass; the default stored
			// on the field is 2.
			if ((sbyte) strategy < 0 || (sbyte) strategy > 3)
			{
				throw new System.ArgumentException();
			}
			this.labelingStrategy = (sbyte) strategy;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double FYmn()
		{
			return minimumHeight;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void dYms(double minimumHeight)
		{
			if (minimumHeight < 0)
			{
				throw new System.ArgumentException("Minimum height must be non-negative: " + minimumHeight);
			}
			this.minimumHeight = minimumHeight;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double bYHC()
		{
			return minimumBorderGap;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void aYHr(double d)
		{
			if (d < 0)
			{
				throw new System.ArgumentException("Minimum distance must be non-negative: " + d);
			}
			minimumBorderGap = d;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double yYmD()
		{
			return tableGroupNodeDistance;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void UYm8(double value)
		{
			if (value < 0)
			{
				throw new System.ArgumentException("Table group node distance must not be negative.");
			}
			tableGroupNodeDistance = value;
		}

		[NotNull]
		public virtual fhpl FYmI
		{
			get
			{
				return gridReference;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("Grid reference must not be null");
				}
				this.gridReference = value;
			}
		}


		internal virtual fhpl SYmZ(sbyte orientation, int primaryFlags)
		{
			// Reads through the virtual property, so an override of FYmI changes what gets
			// transformed.
			fhpl gridRef = FYmI;
			if (gridRef == null)
			{
				return null;
			}
			// Example with reference (3, 5): orientation 1 without flag 8 gives (-5, 3), and with
			// flag 8 gives (5, 3); orientation 2 without flag 4 gives (-3, -5).
			switch (orientation)
			{
				case 0:
					if ((primaryFlags & 1) != 0)
					{
						return new fhpl(-gridRef.X, gridRef.Y);
					}
					return gridRef;

				case 1:
					if ((primaryFlags & 8) != 0)
					{
						return new fhpl(gridRef.Y, gridRef.X);
					}
					return new fhpl(-gridRef.Y, gridRef.X);

				case 2:
					if ((primaryFlags & 4) != 0)
					{
						return new fhpl(gridRef.X, -gridRef.Y);
					}
					return new fhpl(-gridRef.X, -gridRef.Y);

				case 3:
					if ((primaryFlags & 2) != 0)
					{
						return new fhpl(-gridRef.Y, -gridRef.X);
					}
					return new fhpl(gridRef.Y, -gridRef.X);
			}

			// Orientations other than 0 to 3 leave the reference unchanged.
			return gridRef;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual dlDc AYmS()
		{
			return (dlDc) graphOrientation;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void fYm4(dlDc value)
		{
			// Unlike NYmt, no range check is made; the value is narrowed to sbyte as given.
			this.graphOrientation = (sbyte) value;
		}
	}
}
