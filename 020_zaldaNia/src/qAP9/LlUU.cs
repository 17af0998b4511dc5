using System;

namespace qAP9
{
    /// <summary>
    /// Transforms the drawing of a graph by mirroring, rotating, scaling or translating it,
    /// optionally after a core layout has been applied.
    /// </summary>
    public class LlUU : bAT6, mqZr, jAYF
    {
    	private const int OperationMirrorXAxis = 0;
    	private const int OperationMirrorYAxis = 1;
    	private const int OperationRotate = 2;
    	private const int OperationScale = 3;
    	private const int OperationTranslate = 4;
    
    	/// <summary>
    	/// The rotation angle in degrees.
    	/// </summary>
    	private double rotationAngle;
    
    	/// <summary>
    	/// Indicates whether node sizes are scaled together with the coordinates.
    	/// </summary>
    	private bool scaleNodeSize;
    
    	/// <summary>
    	/// Specifies the horizontal translation distance.
    	/// </summary>
    	private double translateX;
    
    	/// <summary>
    	/// Specifies the vertical translation distance.
    	/// </summary>
    	private double translateY;
    
    	/// <summary>
    	/// Determines whether the rotation angle is chosen to best fit the preferred size.
    	/// </summary>
    	private bool bestFitRotation;
    
    	/// <summary>
    	/// The layout that is applied before the transformation.
    	/// </summary>
    	private jAYF coreLayout;
    
    	/// <summary>
    	/// Determines the transformation operation.
    	/// </summary>
    	private int operation = OperationScale;
    
    	/// <summary>
    	/// Scaling factor in horizontal direction. Default scale factor is 1.0.
    	/// </summary>
    	private double scaleX = 1;
    
    	/// <summary>
    	/// Scaling factor in vertical direction. Default scale factor is 1.0.
    	/// </summary>
    	private double scaleY = 1;
    
    	/// <summary>
    	/// Specifies the preferred width used for the best fit rotation.
    	/// </summary>
    	private double preferredWidth = 1.41;
    
    	/// <summary>
    	/// Specifies the preferred height used for the best fit rotation.
    	/// </summary>
    	private double preferredHeight = 1;
    
    	public LlUU()
    	{
    		RjiQ(false);
    		QjiD(false);
    		VjMA(false);
    		sjiy(false);
    		wjiF(new DefaultStage());
    	}
    
        public virtual jAYF jjMd()
        {
            return coreLayout;
        }
        public virtual void cjMx(jAYF c)
        {
            coreLayout = c;
        }
        public virtual HlU3 LjQ2()
        {
            return (HlU3)operation;
        }
    
    	public virtual void QjQb(HlU3 c)
    	{
    		int d = (int)c;
    		if (d < 0 || d > 4)
    		{
    			throw new System.ArgumentException();
    		}
    		operation = (int)c;
    	}
    
        public virtual double LjQM()
        {
            return rotationAngle;
        }
        public virtual void pjQN(double c)
        {
            rotationAngle = c;
        }
        public virtual bool NjQk()
        {
            return bestFitRotation;
        }
        public virtual void wjQc(bool c)
        {
            bestFitRotation = c;
        }
    
    	/// <summary>
    	/// Sets the preferred width and height used for the best fit rotation.
    	/// </summary>
    	/// <param name="c">The new preferred width.</param>
    	/// <param name="d">The new preferred height.</param>
    	/// <exception cref="System.ArgumentException">
    	/// if any of the arguments is less than 0.
    	/// </exception>
    	public virtual void XjQd(double c, double d)
    	{
    		if (c < 0 || d < 0)
    		{
    			throw new System.ArgumentException();
    		}
    		preferredWidth = c;
    		preferredHeight = d;
    	}
    
        public virtual double mjQg()
        {
            return preferredHeight;
        }
    	/// <summary>
    	/// Specifies the preferred height used for the best fit rotation.
    	/// </summary>
    	/// <exception cref="System.ArgumentException">
    	/// if <code>c &lt; 0</code>
    	/// </exception>
    	public virtual void MjQ5(double c)
    	{
    		if (c < 0)
    		{
    			throw new System.ArgumentException("Preferred height should be non-negative: " + c.ToString());
    		}
    		preferredHeight = c;
    	}
    
        public virtual double UjQW()
        {
            return preferredWidth;
        }
    	/// <summary>
    	/// Specifies the preferred width used for the best fit rotation.
    	/// </summary>
    	/// <param name="c">The new preferred width.</param>
    	/// <exception cref="System.ArgumentException">
    	/// if <code>c &lt; 0</code>
    	/// </exception>
    	public virtual void qjQX(double c)
    	{
    		if (c < 0)
    		{
    			throw new System.ArgumentException();
    		}
    		preferredWidth = c;
    	}
    
        public virtual bool DjQK()
        {
            return scaleNodeSize;
        }
        public virtual void CjQC(bool c)
        {
            scaleNodeSize = c;
        }
    
    	/// <summary>
    	/// Sets the scaling factor for both the horizontal and the vertical direction.
    	/// </summary>
    	/// <remarks>
    	/// This method assigns the given value to both the
    	/// <see cref="kjQ8"/>
    	/// and the
    	/// <see cref="OjQs"/>
    	/// value.
    	/// </remarks>
    	/// <param name="c">The new scaling value for both directions.</param>
    	/// <exception cref="System.ArgumentException">
    	/// if <code>c &lt;= 0.0</code>
    	/// </exception>
    	public virtual void djQt(double c)
    	{
    		if (c <= 0)
    		{
    			throw new System.ArgumentException();
    		}
    		scaleX = scaleY = c;
    	}
    
    	/// <summary>
    	/// Sets the scaling factors for the horizontal and the vertical direction.
    	/// </summary>
    	/// <param name="c">
    	/// the new scaling value for the horizontal direction of a result.
    	/// </param>
    	/// <param name="d">
    	/// the new scaling value for the vertical direction of a result.
    	/// </param>
    	/// <exception cref="System.ArgumentException">
    	/// If <code>c &lt;= 0.0</code> or <code>d &lt;= 0.0</code>.
    	/// </exception>
    	public virtual void JjQL(double c, double d)
    	{
    		if (c <= 0 || d <= 0)
    		{
    			throw new System.ArgumentException();
    		}
    		scaleX = c;
    		scaleY = d;
    	}
    
        public virtual double OjQs()
        {
            return scaleY;
        }
    
    	/// <summary>
    	/// Sets the scaling factor for the vertical direction.
    	/// </summary>
    	/// <remarks>
    	/// This method sets the vertical scaling value only and leaves the horizontal
    	/// scaling untouched.
    	/// </remarks>
    	/// <param name="c">
    	/// The new scaling value for the vertical direction of a layout result.
    	/// </param>
    	/// <exception cref="System.ArgumentException">
    	/// If <code>c &lt;= 0.0</code>.
    	/// </exception>
    	public virtual void xjQa(double c)
    	{
    		if (c <= 0)
    		{
    			throw new System.ArgumentException("Scaling factor should be greater than zero: " + c.ToString());
    		}
    		scaleY = c;
    	}
    
        public virtual double kjQ8()
        {
            return scaleX;
        }
    
    	/// <summary>
    	/// Sets the scaling factor for the horizontal direction.
    	/// </summary>
    	/// <remarks>
    	/// This method sets the horizontal scaling value only and leaves the vertical
    	/// scaling untouched.
    	/// </remarks>
    	/// <param name="c">
    	/// The new scaling value for the horizontal direction of a layout result.
    	/// </param>
    	/// <exception cref="System.ArgumentException">
    	/// If <code>c &lt;= 0.0</code>.
    	/// </exception>
    	public virtual void NjQI(double c)
    	{
    		if (c <= 0)
    		{
    			throw new System.ArgumentException();
    		}
    		scaleX = c;
    	}
    
        public virtual double GjQw()
        {
            return translateX;
        }
        public virtual void ojQZ(double c)
        {
            translateX = c;
        }
        public virtual double EjQS()
        {
            return translateY;
        }
        public virtual void QjQ4(double c)
        {
            translateY = c;
        }
    
    	public override void Yji9([NotNull] LqyC graph)
    	{
    		if (jjMd() != null)
    		{
    			jjMd().ApplyLayout(graph);
    		}
    		CqDv nodeSize = graph.Njax();
    		if (nodeSize.HqD2 <= 0 || nodeSize.VqDe <= 0)
    		{
    			return;
    		}
    		switch (operation)
    		{
    			case OperationMirrorXAxis:
    			{
    				gqJh nodeCursor = graph.Vjbm();
    				while (nodeCursor.vj5N())
    				{
    					rAp6 node = nodeCursor.qjnJ;
    					fhpl originalPoint = graph.JjK9(node);
    					graph.djKu(node, ReflectVertically(originalPoint, nodeSize));
    					nodeCursor.fj57();
    				}
    				fqJR edgeCursor = graph.Cjbp();
    				while (edgeCursor.vj5N())
    				{
    					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
    					fhpl sourcePort = graph.Fja2(edge);
    					graph.sjai(edge, new fhpl(sourcePort.X, -sourcePort.Y));
    					fhpl targetPort = graph.Wjab(edge);
    					graph.PjaM(edge, new fhpl(targetPort.X, -targetPort.Y));
    					Lqf3 fixedOriginalPoints = new Lqf3();
    					qhmN bendCursor = graph.VjaT(edge).Points();
    					while (bendCursor.vj5N())
    					{
    						fixedOriginalPoints.Add(ReflectVertically(bendCursor.CjDf, nodeSize));
    						bendCursor.fj57();
    					}
    					graph.hjaE(edge, new mhpm(fixedOriginalPoints));
    					edgeCursor.fj57();
    				}
    				return;
    			}
    			case OperationMirrorYAxis:
    			{
    				gqJh nodeCursor = graph.Vjbm();
    				while (nodeCursor.vj5N())
    				{
    					rAp6 node = nodeCursor.qjnJ;
    					fhpl originalPoint = graph.JjK9(node);
    					graph.djKu(node, ReflectHorizontally(originalPoint, nodeSize));
    					nodeCursor.fj57();
    				}
    				Lqf3 fixedOriginalPoints = new Lqf3();
    				fqJR edgeCursor = graph.Cjbp();
    				while (edgeCursor.vj5N())
    				{
    					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
    					fhpl sourcePort = graph.Fja2(edge);
    					graph.sjai(edge, new fhpl(-sourcePort.X, sourcePort.Y));
    					fhpl targetPort = graph.Wjab(edge);
    					graph.PjaM(edge, new fhpl(-targetPort.X, targetPort.Y));
    					fixedOriginalPoints.Clear();
    					qhmN bendCursor = graph.VjaT(edge).Points();
    					while (bendCursor.vj5N())
    					{
    						fixedOriginalPoints.Add(ReflectHorizontally(bendCursor.CjDf, nodeSize));
    						bendCursor.fj57();
    					}
    					graph.hjaE(edge, new mhpm(fixedOriginalPoints));
    					edgeCursor.fj57();
    				}
    				return;
    			}
    			case OperationRotate:
    				if (bestFitRotation)
    				{
    					WlUF(graph, preferredWidth, preferredHeight);
    					return;
    				}
    				RotateGraph(graph, rotationAngle, nodeSize);
    				return;
    			case OperationScale:
    			{
    				yqDp A1 = new yqDp();
    				double x_low = nodeSize.hqDB + nodeSize.HqD2 / 2;
    				double y_low = nodeSize.RqDE + nodeSize.VqDe / 2;
    				fl0g point = new fl0g();
    				A1.c(x_low, y_low);
    				A1.d(scaleX, scaleY);
    				A1.c(-x_low, -y_low);
    				gqJh nodeCursor = graph.Vjbm();
    				while (nodeCursor.vj5N())
    				{
    					rAp6 node = nodeCursor.qjnJ;
    					point.Hje1(graph.ajKU(node), graph.EjKF(node));
    					A1.a(point, point);
    					if (scaleNodeSize)
    					{
    						graph.Mjem(node, graph.rjam(node) * scaleX, graph.Cjap(node) * scaleY);
    						fqJR adjacentCursor = node.QApv();
    						while (adjacentCursor.vj5N())
    						{
    							zaldaNia.Algorithms.Edge edge = adjacentCursor.SjnK;
    							if (object.ReferenceEquals(edge.Source, node))
    							{
    								fhpl sourcePort = graph.Fja2(edge);
    								graph.sjai(edge, new fhpl(sourcePort.rhp3 * scaleX, sourcePort.LhpO * scaleY));
    							}
    							if (object.ReferenceEquals(edge.Target, node))
    							{
    								fhpl targetPort = graph.Wjab(edge);
    								graph.PjaM(edge, new fhpl(targetPort.rhp3 * scaleX, targetPort.LhpO * scaleY));
    							}
    							adjacentCursor.fj57();
    						}
    					}
    					graph.djKu(node, point.X, point.Y);
    					nodeCursor.fj57();
    				}
    				Lqf3 scaledPoints = new Lqf3();
    				fqJR edgeCursor = graph.Cjbp();
    				while (edgeCursor.vj5N())
    				{
    					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
    					scaledPoints.Clear();
    					qhmN bendCursor = graph.VjaT(edge).Points();
    					while (bendCursor.vj5N())
    					{
    						fhpl bend = bendCursor.CjDf;
    						point.Hje1(bend.X, bend.Y);
    						A1.a(point, point);
    						scaledPoints.Add(new fhpl(point.X, point.Y));
    						bendCursor.fj57();
    					}
    					graph.hjaE(edge, new mhpm(scaledPoints));
    					edgeCursor.fj57();
    				}
    				return;
    			}
    			case OperationTranslate:
    				VlAI.clVP(graph, graph.Vjbm(), GjQw(), EjQS());
    				return;
    			default:
    				return;
    		}
    	}
    
        /// <summary>
        /// Assigns new <code>x,y</code>-coordinates to the nodes and bends of the given graph by rotating
        /// them around the center of the given bounds by the given angle.
        /// </summary>
        /// <param name="A_0">cannot be null.</param>
        /// <param name="A_1">the amount of rotation in degrees.</param>
        /// <param name="A_2">the bounds whose center is the rotation center.</param>
        private static void RotateGraph(LqyC A_0, double A_1, CqDv A_2)
        {
            yqDp A_3 = new yqDp();
            double c = A_2.hqDB + A_2.HqD2 / 2;
            double d = A_2.RqDE + A_2.VqDe / 2;
            fl0g e = new fl0g();
            A_3.c(c, d);
            A_3.a(ih1s.kh1w(A_1));
            A_3.c(-c, -d);
            Lqf3 f;
            gqJh g = A_0.Vjbm();
            while (g.vj5N())
            {
                rAp6 h = g.qjnJ;
                e.Hje1(A_0.ajKU(h), A_0.EjKF(h));
                A_3.a(e, e);
                A_0.djKu(h, e.X, e.Y);
                g.fj57();
            }
            fqJR i = A_0.Cjbp();
            while (i.vj5N())
            {
                zaldaNia.Algorithms.Edge j = i.SjnK;
                f = new Lqf3();
                qhmN k = A_0.VjaT(j).Points();
                while (k.vj5N())
                {
                    fhpl bend = k.CjDf;
                    e.Hje1(bend.X, bend.Y);
                    A_3.a(e, e);
                    f.Add(new fhpl(e.X, e.Y));
                    k.fj57();
                }
                A_0.hjaE(j, new mhpm(f));
                i.fj57();
            }
        }
    
        public static double WlUF([NotNull] LqyC graph, double c, double d)
        {
            double e = NlUT(graph, c, d);
            RotateGraph(graph, e, graph.Njax());
            return e;
        }
        public static double NlUT([NotNull] LqyC graph, double c, double d)
        {
            if (graph.yAmf() > 1)
            {
                qqOh points = CollectPoints(graph);
                double bestDifference = double.MaxValue;
                double bestAngle = 0;
                double angle = 0;
                while (angle < 360)
                {
                    Bhm5 rec = GetRotatedSize(points, angle);
                    double difference = Math.Abs(rec.Width * d - c * rec.Height);
                    if (difference < bestDifference)
                    {
                        bestDifference = difference;
                        bestAngle = angle;
                    }
                    angle += 10;
                }
                return bestAngle;
            }
            return 0;
        }
    
    	/// <summary>
    	/// Scales the given graph down so that it fits into the given area and moves it into the area.
    	/// </summary>
    	/// <param name="graph">Cannot be null.</param>
    	/// <param name="x">The x-coordinate of the area.</param>
    	/// <param name="y">The y-coordinate of the area.</param>
    	/// <param name="width">The width of the area.</param>
    	/// <param name="height">The height of the area.</param>
    	public static void ilU0([NotNull] LqyC graph, double x, double y, double width, double height)
    	{
            DqDb A1 = new DqDb(x, y, width, height);
    		if (graph.qAm8() == 0)
    		{
    			return;
    		}
    		double low_x = double.MaxValue;
    		double low_y = double.MaxValue;
    		double up_x = double.MinValue;
    		double up_y = double.MinValue;
    		gqJh ncu = graph.Vjbm();
    		while(ncu.vj5N())
    		{
    			rAp6 n = ncu.qjnJ;
    			if (graph.rjam(n) > width || graph.Cjap(n) > height)
    			{
    				return;
    			}
    			low_x = System.Math.Min(low_x, graph.ajKU(n));
    			low_y = System.Math.Min(low_y, graph.EjKF(n));
    			up_x = System.Math.Max(up_x, graph.ajKU(n));
    			up_y = System.Math.Max(up_y, graph.EjKF(n));
    			ncu.fj57();
    		}
    		double midx = low_x + (up_x - low_x) / 2d;
    		double midy = low_y + (up_y - low_y) / 2d;
    		width /= 2d;
    		height /= 2d;
    		double modx = 1;
    		double mody = 1;
    		gqJh nc = graph.Vjbm();
    		while(nc.vj5N())
    		{
    			rAp6 node = nc.qjnJ;
    			double distanceX = Math.Abs(midx - graph.ajKU(node));
    			double distanceY = Math.Abs(midy - graph.EjKF(node));
    			double availableX = width - graph.rjam(node)/2d;
    			double availableY = height - graph.Cjap(node)/2d;
    			modx = Math.Min(modx, availableX / distanceX);
    			mody = Math.Min(mody, availableY / distanceY);
    			nc.fj57();
    		}
    		if (modx < 1 || mody < 1)
    		{
    			LlUU placer = new LlUU();
    			placer.operation = OperationScale;
    			placer.scaleX = modx;
    			placer.scaleY = mody;
    			placer.CjQC(false);
    			placer.Yji9(graph);
    		}
            DqDb bb = VlAI.qlVj(graph, graph.Vjbm(), graph.Cjbp());
            if(!A1.SjbO(bb)) 
            	VlAI.clVP(graph, graph.Vjbm(), A1.djsi - bb.djsi, A1.pjsN - bb.pjsN);
    	}
        
        public static void tlU6([NotNull] LqyC graph, double dx, double dy)
        {
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                graph.djKu(node, graph.ajKU(node) + dx, graph.EjKF(node) + dy);
                nodeCursor.fj57();
            }
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                Lqf3 newBends = new Lqf3();
                qhmN bendCursor = graph.VjaT(edge).Points();
                while (bendCursor.vj5N())
                {
                    fhpl bend = bendCursor.CjDf;
                    newBends.Add(new fhpl(bend.rhp3 + dx, bend.LhpO + dy));
                    bendCursor.fj57();
                }
                graph.hjaE(edge, new mhpm(newBends));
                edgeCursor.fj57();
            }
        }
        private static fhpl ReflectVertically(fhpl A_0, CqDv A_1)
        {
            return new fhpl(A_0.rhp3, 2 * (A_1.RqDE) + A_1.VqDe - A_0.LhpO);
        }
    
        private static fhpl ReflectHorizontally(fhpl A_0, CqDv A_1)
        {
            return new fhpl(2 * (A_1.hqDB) + A_1.HqD2 - A_0.rhp3, A_0.LhpO);
        }
        private static qqOh CollectPoints(LqyC A_0)
        {
            qqOh V = new qqOh();
            gqJh v = A_0.Vjbm();
            while (v.vj5N())
            {
                rAp6 node = v.qjnJ;
                eAYX b1 = A_0.OjLx(node);
                V.Add(new fhpl(b1.X + b1.Aj2A / 2d, b1.Y + b1.Vj2V / 2d));
                v.fj57();
            }
            fqJR e = A_0.Cjbp();
            while (e.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = e.SjnK;
                RAY7 d1 = A_0.OjLx(edge);
                int index = 0;
                while (index < d1.Jjep())
                {
                    V.Add(d1.kje9(index));
                    index++;
                }
                e.fj57();
            }
            return ih1s.Jh1f(V);
        }
        private static Bhm5 GetRotatedSize(qqOh A_0, double A_1)
        {
            A_1 = ih1s.kh1w(A_1);
            double minX = double.MaxValue;
            double maxX = double.MinValue;
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            double cos = Math.Cos(A_1);
            double sin = Math.Sin(A_1);
            WVYw cursor = A_0.Cursor();
            while (cursor.vj5N())
            {
                fhpl point = (fhpl)cursor.sj55;
                double rotatedX = point.X * cos - point.Y * sin;
                double rotatedY = point.X * sin + point.Y * cos;
                if (rotatedX < minX)
                {
                    minX = rotatedX;
                }
                if (rotatedX > maxX)
                {
                    maxX = rotatedX;
                }
                if (rotatedY > maxY)
                {
                    maxY = rotatedY;
                }
                if (rotatedY < minY)
                {
                    minY = rotatedY;
                }
                cursor.fj57();
            }
            return new Bhm5(maxX - minX, maxY - minY);
        }
    	private sealed class DefaultStage : nAvr
    	{
    		public DefaultStage() : base(null)
    		{
    		}
    
    		public override void ApplyLayout(LqyC c)
    		{
    			base.Yji9(c);
    			if (!klQi.XlQN(c))
    			{
    				new Qlmf((jAYF)null).ApplyLayout(c);
    			}
    		}
    	}
    }
}
