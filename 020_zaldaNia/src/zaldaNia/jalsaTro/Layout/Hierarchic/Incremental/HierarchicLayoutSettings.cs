/*
 * Holds the numeric settings of the hierarchic layout: a gap ratio for each of four port sides,
 * the alignment of nodes within a layer, a default port side, a minimum layer height and a minimum
 * node distance. Only LayerAlignment and DefaultPortSide check their input; the other setters
 * store any value.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    public class HierarchicLayoutSettings
    {
        /// <summary>
        /// One entry per side, indexed 0 to 3, and each starts at 0.5.
        /// </summary>
        private double[] portBorderGapRatios;
        private double minimumLayerHeight;
        private double layerAlignment = 0.5;
        private sbyte defaultPortSide = 2;
        private double minimumDistance = 5;

        public HierarchicLayoutSettings()
        {
            this.portBorderGapRatios = new double[] { 0.5, 0.5, 0.5, 0.5 };
        }

        /// <summary>
        /// A side outside 0 to 3 makes the array access throw IndexOutOfRangeException; the ratio
        /// itself is stored unchecked.
        /// </summary>
        public virtual void SetPortBorderGapRatio(int side, double ratio)
        {
            this.portBorderGapRatios[side] = ratio;
        }

        public virtual double PortBorderGapRatios
        {
            set
            {
                // Goes through SetPortBorderGapRatio for each side, so an override of that method
                // also applies here.
                for (var side = 0; side < 4; ++side)
                {
                    this.SetPortBorderGapRatio(side, value);
                }
            }
        }

        public virtual double GetPortBorderGapRatio(int side)
        {
            return this.portBorderGapRatios[side];
        }

        /// <summary>
        /// Specifies the alignment of nodes within a single layer.
        /// </summary>
        public virtual double LayerAlignment
        {
            get { return this.layerAlignment; }
            set
            {
                // Accepts the closed range 0 to 1: 0 and 1 are stored, while -0.1 or 1.2 throw.
                if (value < 0)
                {
                    throw new ArgumentException();
                }
                if (value > 1)
                {
                    throw new ArgumentException();
                }
                this.layerAlignment = value;
            }
        }

        public virtual LabelConsideration DefaultPortSide
        {
            get { return (LabelConsideration)defaultPortSide; }
            set
            {
                // The value is kept as an sbyte and must lie in 0 to 3; the default is 2.
                if ((sbyte)value < 0)
                {
                    throw new ArgumentException();
                }
                if ((sbyte)value > 3)
                {
                    throw new ArgumentException();
                }
                this.defaultPortSide = (sbyte)value;
            }
        }

        /// <summary>
        /// Specifies the minimum distance between layers.
        /// </summary>
        public virtual double MinimumLayerHeight
        {
            get { return this.minimumLayerHeight; }
            set { this.minimumLayerHeight = value; }
        }

        /// <summary>
        /// Restricts the minimum distance between nodes.
        /// </summary>
        public virtual double MinimumDistance
        {
            get { return minimumDistance; }
            set { this.minimumDistance = value; }
        }
    }
}
