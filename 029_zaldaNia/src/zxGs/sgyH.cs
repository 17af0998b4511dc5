using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

using System;
using System.Reflection;

using System.Windows.Media;

namespace zxGs {
	/// <summary>
	/// Provides the rendering implementation for <see cref="ShapeNodeStyle"/>.
	/// </summary>
	public class sgyH: Nxna, MxnN, Lx1I, v3CP, ixDF, ix1k, VxaX, mx2Q, DxDI {
		/// <summary>
		/// Gets or sets the style that this <see cref="sgyH"/> instance represents.
		/// </summary>
		[Fxfb]
		protected ShapeNodeStyle HgyA {
			get { return currentStyle; }
			set { currentStyle = value; }
		}
		
		/// <summary>
		/// Gets or sets the node that this <see cref="sgyH"/> instance is used for.
		/// </summary>
		[Fxfb]
		protected INode xgyX {
			get { return currentNode; }
			set { currentNode = value; }
		}
		
		
		/// <summary>
		/// Returns this instance of <see cref="mx2Q"/> if node and style type fits, otherwise <see cref="fx2C.Ex2q"/>.
		/// </summary>
		/// <seealso cref="Lookup"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual mx2Q GetVisualCreator(INode node, Fxkm style) {
			// The style and node are stored on this shared instance and the delegate path is
			// rebuilt before returning it. As a result, every later query answers for the node and
			// style from the most recent Get call.
			if (style is ShapeNodeStyle) {
				HgyA = (ShapeNodeStyle) style;
				xgyX = node;
				t0Sm();
				return this;
			} else {
				return fx2C.Ex2q;
			}
		}
		
		/// <summary>
		/// Returns this instance of <see cref="Lx1I"/> if node and style type fits, otherwise <see cref="kxT5.QxT9"/>.
		/// </summary>
		/// <seealso cref="Lookup"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual Lx1I GetBoundsProvider(INode node, Fxkm style) {
			if (style is ShapeNodeStyle) {
				HgyA = (ShapeNodeStyle) style;
				xgyX = node;
				t0Sm();
				return this;
			} else {
				return kxT5.QxT9;
			}
		}
		
		/// <summary>
		/// Returns this instance of <see cref="ix1k"/> if node and style type fits, otherwise <see cref="Vxka.Yxkf"/>.
		/// </summary>
		/// <seealso cref="Lookup"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual ix1k GetHitTestable(INode node, Fxkm style) {
			if (style is ShapeNodeStyle) {
				HgyA = (ShapeNodeStyle) style;
				xgyX = node;
				t0Sm();
				return this;
			} else {
				return Vxka.Yxkf;
			}
		}
		
		/// <summary>
		/// Returns this instance of <see cref="ixDF"/> if node and style type fits, otherwise <see cref="i37l.Q37o"/>.
		/// </summary>
		/// <seealso cref="Lookup"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual ixDF GetMarqueeTestable(INode node, Fxkm style) {
			if (style is ShapeNodeStyle) {
				HgyA = (ShapeNodeStyle) style;
				xgyX = node;
				t0Sm();
				return this;
			} else {
				return i37l.Q37o;
			}
		}
		
		/// <summary>
		/// Returns this instance of <see cref="v3CP"/> if node and style type fits, otherwise <see cref="B375.p379"/>.
		/// </summary>
		/// <remarks>
		/// Style providers returned by this method must not have a back-reference to the concrete node style instance.
		/// Instead, they should query all information just-in-time
		/// when the required methods are called and it is important to make sure that the respective information
		/// will not change by any other method call first!
		/// </remarks>
		/// <seealso cref="Lookup"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual v3CP GetVisibilityTestable(INode node, Fxkm style) {
			// Unlike the other getters, this one does not call t0Sm(), so pathStyle is not
			// refreshed for this node here.
			if (style is ShapeNodeStyle) {
				HgyA = (ShapeNodeStyle) style;
				xgyX = node;
				return this;
			} else {
				return B375.p379;
			}
		}
		
		/// <summary>
		/// Returns this instance of <see cref="VxaX"/> if node and style type fits, otherwise <see cref="hx8r.ix82"/>.
		/// </summary>
		/// <remarks>
		/// Style providers returned by this method must not have a back-reference to the concrete node style instance.
		/// Instead, they should query all information just-in-time
		/// when the required methods are called and it is important to make sure that the respective information
		/// will not change by any other method call first!
		/// </remarks>
		/// <seealso cref="Lookup"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual VxaX GetContext(INode node, Fxkm style) {
			// pathStyle is not refreshed here either. IsInPath reaches the path renderer through
			// its own GetContext call on pathStyle.
			if (style is ShapeNodeStyle) {
				HgyA = (ShapeNodeStyle) style;
				xgyX = node;
				return this;
			} else {
				return hx8r.ix82;
			}
		}
		
		/// <summary>
		/// Gets the requested <see cref="System.Object"/> from this <see cref="sgyH"/> instance.
		/// </summary>
		/// <remarks>
		///	By default this implementation just checks whether this instance can be returned
		///	by checking whether it <see cref="Type.IsInstanceOfType"/> of the provided
		///	<paramref name="queryType"/> and returns <c>this</c> or <see langword="null" /> respectively.
		/// </remarks>
		public virtual System.Object Lookup(Type queryType) {
			// A successful lookup rebuilds the delegate path for the node and style that are
			// already stored. A query type this instance does not implement yields null.
			if (queryType.IsInstanceOfType(this)) {
				t0Sm();
				return this;
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// Implements <see cref="ixDF.IsInBox(ex9E, RectD)"/> in terms of the convenience type 
		/// <see cref="mxor.bxox(RectD,RectD)"/>.
		/// </summary>
		/// <seealso cref="Layout"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual System.Boolean IsInBox(ex9E context, RectD rectangle) {
			RectD layout = GetEffectiveLayout(Layout);
			return rectangle.Pxrv(layout);
		}
		
		/// <summary>
		/// Implements <see cref="v3CP.IsVisible(rxOl, RectD)"/> in terms of the convenience type 
		/// <see cref="mxor.bxox(RectD,RectD)"/>.
		/// </summary>
		/// <seealso cref="Layout"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual System.Boolean IsVisible(rxOl context, RectD rectangle) {
			RectD layout = GetEffectiveLayout(Layout);
			return rectangle.Pxrv(layout);
		}
		
		/// <summary>
		/// Implements <see cref="Lx1I.GetBounds(rxOl)"/> in terms of <see cref="Layout"/>.
		/// </summary>
		/// <seealso cref="Layout"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual RectD GetBounds(rxOl context) {
			return GetEffectiveLayout(Layout);
		}
		
		/// <summary>
		/// Returns this instance as shape geometry if node and style type fits, otherwise <see cref="VoidShapeGeometry.Instance"/>.
		/// </summary>
		public virtual MxnN a04t(INode node, Fxkm style) {
			if (style is ShapeNodeStyle) {
				HgyA = (ShapeNodeStyle) style;
				xgyX = node;
				t0Sm();
				return this;
			} else {
				return VoidShapeGeometry.Instance;
			}
		}
		
		/// <summary>
		/// Gets the owner node layout.
		/// </summary>
		[Fxfb]
		public GxoV Layout {
			get { return xgyX.Layout; }
		}
		
		/// <summary>
		/// Gets the corner radius of this node style.
		/// </summary>
		/// <remarks>
		/// This property has an effect only if there style has a round-rectangle shape.
		/// </remarks>
		/// <seealso cref="Y0kp()"/>
		public virtual double Y0kp() {
			return cornerRadius;
		}
	
		/// <summary>
		/// Sets the corner radius of this node style.
		/// </summary>
		/// <remarks>
		/// This property has an effect only if there style has a round-rectangle shape.
		/// </remarks>
		/// <seealso cref="Y0kp()"/>
		public virtual void n0kX(double value) {
			cornerRadius = value;
		}
		
		/// <summary>
		/// Creates a visualization using a Shape element that renders either the selected shape.
		/// </summary>
		public virtual System.Windows.Media.Visual CreateVisual(BxAn context) {
			// Rectangle, rounded rectangle, ellipse and pill are drawn as WPF shape elements.
			// Every other shape is delegated to the general path style configured in t0Sm().
			ShapeNodeShape shape = q0cC();
			GxoV layout = Layout;
			Pen pen = GetPen();
			Brush brush = m0Jh();
		
			switch (shape) {
			case ShapeNodeShape.Ellipse:
				RectD ellipse = GetEffectiveLayout(layout);
				System.Windows.Shapes.Ellipse visual = new System.Windows.Shapes.Ellipse {
					Width = ellipse.Width, Height = ellipse.Height, Fill = brush, AllowDrop = true
				};
				dxTS.sxT0(visual, pen);
				System.Windows.Rect ellipseRect = new System.Windows.Rect(ellipse.TopLeft, ellipse.Size);
				dxTS.NxTe(visual, ellipseRect);
				dxTS.axTM(visual, ellipseRect);
				return visual;
			case ShapeNodeShape.RoundRectangle:
				RectD roundRect = GetEffectiveLayout(layout);
				System.Windows.Shapes.Rectangle roundRectVisual = new System.Windows.Shapes.Rectangle {
					RadiusX = cornerRadius, RadiusY = cornerRadius, Width = roundRect.Width, Height = roundRect.Height, Fill = brush, AllowDrop = true
				};
				dxTS.sxT0(roundRectVisual, pen);
				System.Windows.Rect roundRectRect = new System.Windows.Rect(roundRect.TopLeft, roundRect.Size);
				dxTS.NxTe(roundRectVisual, roundRectRect);
				dxTS.axTM(roundRectVisual, roundRectRect);
				return roundRectVisual;

			case ShapeNodeShape.Rectangle:
			// Unknown shape values are drawn as plain rectangles.
			default:
				RectD rect = GetEffectiveLayout(layout);
				System.Windows.Shapes.Rectangle rectVisual = new System.Windows.Shapes.Rectangle {
					Width = rect.Width, Height = rect.Height, Fill = brush, AllowDrop = true
				};
				dxTS.sxT0(rectVisual, pen);
				System.Windows.Rect rectRect = new System.Windows.Rect(rect.TopLeft, rect.Size);
				dxTS.NxTe(rectVisual, rectRect);
				dxTS.axTM(rectVisual, rectRect);
				return rectVisual;
			case ShapeNodeShape.Pill:
				RectD pill = GetEffectiveLayout(layout);
				double width = pill.Width, height = pill.Height;
				// The corner radius is half the shorter side, so the short ends become full
				// semicircles. Example: 120 x 40 gives a radius of 20.
				double radius = Math.Min(width, height) * 0.5d;
				System.Windows.Shapes.Rectangle pillVisual = new System.Windows.Shapes.Rectangle {
					RadiusX = radius, RadiusY = radius, Width = width, Height = height, Fill = brush, AllowDrop = true
				};
				dxTS.sxT0(pillVisual, pen);
				System.Windows.Rect pillRect = new System.Windows.Rect(pill.TopLeft, pill.Size);
				dxTS.NxTe(pillVisual, pillRect);
				dxTS.axTM(pillVisual, pillRect);
				return pillVisual;
			case ShapeNodeShape.Triangle:
			case ShapeNodeShape.Triangle2:
			case ShapeNodeShape.ShearedRectangle:
			case ShapeNodeShape.ShearedRectangle2:
			case ShapeNodeShape.Trapez:
			case ShapeNodeShape.Trapez2:
			case ShapeNodeShape.Star5:
			case ShapeNodeShape.Star6:
			case ShapeNodeShape.Star8:
			case ShapeNodeShape.FatArrow:
			case ShapeNodeShape.FatArrow2:
			case ShapeNodeShape.Diamond:
			case ShapeNodeShape.Octagon:
			case ShapeNodeShape.Hexagon:
			case ShapeNodeShape.Hexagon2:
			case ShapeNodeShape.Star5Up:
				// This relies on t0Sm() having already set pathStyle for the current shape, which
				// happens when this creator is obtained.
				return pathStyle.Renderer.GetVisualCreator(xgyX, pathStyle).CreateVisual(context);
			}
		}
		
		/// <summary>
		/// Updates the visualization created in the <see cref="CreateVisual"/> method to reflect the current
		/// state of the corresponding node.
		/// </summary>
		public virtual System.Windows.Media.Visual UpdateVisual(BxAn context, System.Windows.Media.Visual oldVisual) {
			// Each branch reuses the old visual only when it has the matching WPF element type.
			// Otherwise a fresh visual is built.
			ShapeNodeShape shape = q0cC();
			// test whether the recent shape has the same type and can be reused
			// i.e. fill color can be changed
			Brush brush = m0Jh();
			Pen pen = GetPen();
			GxoV layout = Layout;
			switch (shape) {
			case ShapeNodeShape.Ellipse:
				//can we reuse the visual
				if (oldVisual is System.Windows.Shapes.Ellipse) {
					System.Windows.Shapes.Ellipse visual = (System.Windows.Shapes.Ellipse) oldVisual;
					RectD ellipse = GetEffectiveLayout(layout);
					double xx = ellipse.X;
					double y = ellipse.Y;
					double width = ellipse.Width;
					double height = ellipse.Height;
					
					System.Windows.Rect ovBounds = dxTS.RxTB<System.Windows.Rect>(visual);
																				
					//update geometry
					if (xx != ovBounds.X || y != ovBounds.Y || width != ovBounds.Width || height != ovBounds.Height) {
						if (width != ovBounds.Width) {
							visual.Width = width;	
						}
						if (height != ovBounds.Height) {
							visual.Height = height;
						}	
	
						var ellipseRect = new System.Windows.Rect(ellipse.TopLeft, ellipse.Size);
	
						dxTS.NxTe(visual, ellipseRect);
						dxTS.axTM(visual, ellipseRect);
					}	
						
					//update style
					if (visual.Fill != brush) {
						visual.Fill = brush;
					}
					
					// The pen is applied on every update without a comparison.
					dxTS.sxT0(visual, pen);
					
					return visual;
				} else {
					return CreateVisual(context);
				}
			case ShapeNodeShape.RoundRectangle:
				//can we reuse the visual
				if (oldVisual is System.Windows.Shapes.Rectangle) {
					System.Windows.Shapes.Rectangle visual = (System.Windows.Shapes.Rectangle) oldVisual;
					RectD rect = GetEffectiveLayout(layout);
					double xx = rect.X;
					double y = rect.Y;
					double width = rect.Width;
					double height = rect.Height;
					
					System.Windows.Rect ovBounds = dxTS.RxTB<System.Windows.Rect>(visual);
					if (visual.RadiusX != cornerRadius || visual.RadiusY != cornerRadius) {
						visual.RadiusX = visual.RadiusY = cornerRadius;	
					}
					//update geometry
					if (xx != ovBounds.X || y != ovBounds.Y || width != ovBounds.Width || height != ovBounds.Height) {
						if (width != ovBounds.Width) {
							visual.Width = width;	
						}
						if (height != ovBounds.Height) {
							visual.Height = height;
						}	
						
						var rectRect = new System.Windows.Rect(rect.TopLeft, rect.Size);
	
						dxTS.NxTe(visual, rectRect);
						dxTS.axTM(visual, rectRect);
					}	
						
					//update style
					if (visual.Fill != brush) {
						visual.Fill = brush;
					}
					dxTS.sxT0(visual, pen);
					return visual;
				} else {
					return CreateVisual(context);
				}
			case ShapeNodeShape.Rectangle:
			default:
				//can we reuse the visual
				if (oldVisual is System.Windows.Shapes.Rectangle) {
					System.Windows.Shapes.Rectangle visual = (System.Windows.Shapes.Rectangle) oldVisual;
					RectD rect = GetEffectiveLayout(layout);
					double xx = rect.X;
					double y = rect.Y;
					double width = rect.Width;
					double height = rect.Height;
					
					System.Windows.Rect ovBounds = dxTS.RxTB<System.Windows.Rect>(visual);
					// A reused element may carry a radius left over from a rounded-rectangle or
					// pill shape, so the radius is cleared here.
					if (visual.RadiusX != 0 || visual.RadiusY != 0) {
						visual.RadiusX = visual.RadiusY = 0;
					}
					//update geometry
					if (xx != ovBounds.X || y != ovBounds.Y || width != ovBounds.Width || height != ovBounds.Height) {
						if (width != ovBounds.Width) {
							visual.Width = width;	
						}
						if (height != ovBounds.Height) {
							visual.Height = height;
						}	
						
						var rectRect = new System.Windows.Rect(rect.TopLeft, rect.Size);
	
						dxTS.NxTe(visual, rectRect);
						dxTS.axTM(visual, rectRect);
					}	
						
					//update style
					if (visual.Fill != brush) {
						visual.Fill = brush;
					}
					dxTS.sxT0(visual, pen);
					return visual;
				} else {
					return CreateVisual(context);
				}
			case ShapeNodeShape.Pill:
				//can we reuse the visual
				if (oldVisual is System.Windows.Shapes.Rectangle) {
					RectD pill = GetEffectiveLayout(layout);
					double xx = pill.X;
					double y = pill.Y;
					double width = pill.Width, height = pill.Height;
					// The pill radius is recomputed from the current size, because a resize
					// changes the half-short-side value.
					double desiredRadius = Math.Min(width, height) * 0.5d;

					System.Windows.Shapes.Rectangle visual = (System.Windows.Shapes.Rectangle) oldVisual;
					System.Windows.Rect ovBounds = dxTS.RxTB<System.Windows.Rect>(visual);
					if (visual.RadiusX != desiredRadius || visual.RadiusY != desiredRadius) {
						visual.RadiusX = visual.RadiusY = desiredRadius;
					}
					//update geometry
					if (xx != ovBounds.X || y != ovBounds.Y || width != ovBounds.Width || height != ovBounds.Height) {
						if (width != ovBounds.Width) {
							visual.Width = width;
						}
						if (height != ovBounds.Height) {
							visual.Height = height;
						}

						var rectRect = new System.Windows.Rect(pill.TopLeft, pill.Size);

						dxTS.NxTe(visual, rectRect);
						dxTS.axTM(visual, rectRect);
					}

					//update style
					if (visual.Fill != brush) {
						visual.Fill = brush;
					}

					dxTS.sxT0(visual, pen);

					return visual;
				} else {
					return CreateVisual(context);
				}
			case ShapeNodeShape.Triangle:
			case ShapeNodeShape.Triangle2:
			case ShapeNodeShape.ShearedRectangle:
			case ShapeNodeShape.ShearedRectangle2:
			case ShapeNodeShape.Trapez:
			case ShapeNodeShape.Trapez2:
			case ShapeNodeShape.Star5:
			case ShapeNodeShape.Star6:
			case ShapeNodeShape.Star8:
			case ShapeNodeShape.FatArrow:
			case ShapeNodeShape.FatArrow2:
			case ShapeNodeShape.Diamond:
			case ShapeNodeShape.Octagon:
			case ShapeNodeShape.Hexagon:
			case ShapeNodeShape.Hexagon2:
			case ShapeNodeShape.Star5Up:
				// If oldVisual came from one of the built-in shapes, the path renderer is handed
				// that element as it is.
				return pathStyle.Renderer.GetVisualCreator(xgyX, pathStyle).UpdateVisual(context, oldVisual);
			}
		}
		
		/// <summary>
		///  Implementation for <see cref="ix1k.IsHit(ex9E,PointD)"/> depending on the shape.
		/// </summary>
		public virtual bool IsHit(ex9E context, PointD location) {
			GxoV layout = Layout;
			ShapeNodeShape shape = q0cC();
			switch(shape) {
			// The pill is hit-tested as a rounded rectangle whose radius is half its shorter side.
			case ShapeNodeShape.Pill:
				RectD pill = GetEffectiveLayout(layout);
				double radius = Math.Min(pill.Width, pill.Height) * 0.5;
				return Oxrf.Nxr9(location, pill, radius, context.R0Zr);
			case ShapeNodeShape.RoundRectangle:
				return Oxrf.Nxr9(location, GetEffectiveLayout(layout), Y0kp(), context.R0Zr);
			case ShapeNodeShape.Triangle:
			case ShapeNodeShape.Triangle2:
			case ShapeNodeShape.ShearedRectangle:
			case ShapeNodeShape.ShearedRectangle2:
			case ShapeNodeShape.Trapez:
			case ShapeNodeShape.Trapez2:
			case ShapeNodeShape.Star5:
			case ShapeNodeShape.Star6:
			case ShapeNodeShape.Star8:
			case ShapeNodeShape.FatArrow:
			case ShapeNodeShape.FatArrow2:
			case ShapeNodeShape.Diamond:
			case ShapeNodeShape.Octagon:
			case ShapeNodeShape.Hexagon:
			case ShapeNodeShape.Hexagon2:
			case ShapeNodeShape.Star5Up:
				return pathStyle.Renderer.GetHitTestable(xgyX, pathStyle).IsHit(context, location);
			case ShapeNodeShape.Rectangle:
				RectD rect = GetEffectiveLayout(layout);
				// The effective layout is used here so that a point in a letterboxed margin does
				// not count as a hit when the aspect ratio is kept.
				return mxor.sxoX(rect.X, rect.Y, rect.Width, rect.Height, location.X, location.Y, context.R0Zr);
			case ShapeNodeShape.Ellipse:
				RectD ellipse = GetEffectiveLayout(layout);
				return Oxrf.lxry(ellipse, location, context.R0Zr);
			default:
				// The default branch tests against the raw node layout and not the effective one.
				return mxor.sxoX(layout.X, layout.Y, layout.Width, layout.Height, location.X, location.Y, context.R0Zr);
			}
		}
		
		/// <summary>
		/// Implementation for <see cref="DxDI.IsInPath(ex9E,dxfu)"/> depending on the shape.
		/// </summary>
		public virtual bool IsInPath([Fxfb] ex9E context, [Fxfb] dxfu lassoPath) {
			GxoV layout = Layout;
			ShapeNodeShape shape = q0cC();
			if (shape == ShapeNodeShape.Triangle || shape == ShapeNodeShape.Triangle2 || shape == ShapeNodeShape.ShearedRectangle || shape == ShapeNodeShape.ShearedRectangle2 || shape == ShapeNodeShape.Trapez || shape == ShapeNodeShape.Trapez2 || shape == ShapeNodeShape.Star5 || shape == ShapeNodeShape.Star6 || shape == ShapeNodeShape.Star8 || shape == ShapeNodeShape.FatArrow || shape == ShapeNodeShape.FatArrow2 || shape == ShapeNodeShape.Diamond || shape == ShapeNodeShape.Octagon || shape == ShapeNodeShape.Hexagon || shape == ShapeNodeShape.Hexagon2 || shape == ShapeNodeShape.Star5Up) {
				// The path renderer's context is queried for DxDI. The cast throws if that lookup
				// returns null.
				DxDI l = (DxDI) pathStyle.Renderer.GetContext(xgyX, pathStyle).Lookup(typeof(DxDI));
				return l.IsInPath(context, lassoPath);
			} else if (shape == ShapeNodeShape.Rectangle) {
				// Rectangles are tested directly as a box. Ellipses, rounded rectangles and pills
				// are tested through their outline geometry from D09b().
				return lassoPath.DxLx(GetEffectiveLayout(layout), context.R0Zr);
			} else {
				return lassoPath.vxdF(D09b(), context.R0Zr);
			}
		}
		
		/// <summary>
		///  Implements the getIntersection method depending on the shape.
		/// </summary>
		public virtual Nullable<PointD> v09M(PointD p1, PointD p2) {
			ShapeNodeShape shape = q0cC();
			switch(shape){
			case ShapeNodeShape.Ellipse:
				return Oxrf.exrl(GetEffectiveLayout(Layout), p1, p2);
			case ShapeNodeShape.RoundRectangle:
				return Oxrf.Lxr5(p1, p2, GetEffectiveLayout(Layout), Y0kp());
			case ShapeNodeShape.Rectangle:
			default:
				// Unknown shapes are treated as rectangles.
				return GetEffectiveLayout(Layout).Oxrk(p1, p2);
			case ShapeNodeShape.Pill:
				RectD layout = GetEffectiveLayout(Layout);
				double radius = Math.Min(layout.Width, layout.Height) * 0.5;
				return Oxrf.Lxr5(p1, p2, layout, radius);
			case ShapeNodeShape.Triangle:
			case ShapeNodeShape.Triangle2:
			case ShapeNodeShape.ShearedRectangle:
			case ShapeNodeShape.ShearedRectangle2:
			case ShapeNodeShape.Trapez:
			case ShapeNodeShape.Trapez2:
			case ShapeNodeShape.Star5:
			case ShapeNodeShape.Star6:
			case ShapeNodeShape.Star8:
			case ShapeNodeShape.FatArrow:
			case ShapeNodeShape.FatArrow2:
			case ShapeNodeShape.Diamond:
			case ShapeNodeShape.Octagon:
			case ShapeNodeShape.Hexagon:
			case ShapeNodeShape.Hexagon2:
			case ShapeNodeShape.Star5Up:
				return pathStyle.Renderer.a04t(xgyX, pathStyle).v09M(p1, p2);
			}
			
		}
		
		/// <summary>
		/// Implementation for <see cref="MxnN.V09B"/> depending on the shape.
		/// </summary>
		public virtual bool V09B(PointD location) {
			ShapeNodeShape shape = q0cC();
			switch(shape){
			case ShapeNodeShape.Ellipse:
				// The ellipse containment test uses a zero tolerance, unlike IsHit, which uses the
				// context tolerance.
				return Oxrf.lxry(mxor.cxoI(GetEffectiveLayout(Layout)), location, 0);
			case ShapeNodeShape.RoundRectangle:
				return Oxrf.Gxr4(location, GetEffectiveLayout(Layout), Y0kp());
			case ShapeNodeShape.Rectangle:
			default:
				return GetEffectiveLayout(Layout).ExrU(location, 0);
			case ShapeNodeShape.Pill:
				RectD layout = GetEffectiveLayout(Layout);
				double radius = Math.Min(layout.Width, layout.Height) * 0.5;
				return Oxrf.Gxr4(location, layout, radius);
			case ShapeNodeShape.Triangle:
			case ShapeNodeShape.Triangle2:
			case ShapeNodeShape.ShearedRectangle:
			case ShapeNodeShape.ShearedRectangle2:
			case ShapeNodeShape.Trapez:
			case ShapeNodeShape.Trapez2:
			case ShapeNodeShape.Star5:
			case ShapeNodeShape.Star6:
			case ShapeNodeShape.Star8:
			case ShapeNodeShape.FatArrow:
			case ShapeNodeShape.FatArrow2:
			case ShapeNodeShape.Diamond:
			case ShapeNodeShape.Octagon:
			case ShapeNodeShape.Hexagon:
			case ShapeNodeShape.Hexagon2:
			case ShapeNodeShape.Star5Up:
				return pathStyle.Renderer.a04t(xgyX, pathStyle).V09B(location);
			}
		}
		
		/// <summary>
		/// Gets the shape of this style instance.
		/// </summary>
		protected virtual ShapeNodeShape q0cC() {
			return HgyA.Shape;
		}
		
		/// <summary>
		/// Gets the brush to use for rendering.
		/// </summary>
		[CanBeNull]
		protected virtual System.Windows.Media.Brush m0Jh() {
			return currentStyle.Brush;	
		}
		
		/// <summary>
		/// Gets the pen to be used for rendering the outline.
		/// </summary>
		[CanBeNull]
		protected virtual System.Windows.Media.Pen GetPen() {
			return currentStyle.Pen;
		}

		/// <summary>
		/// Gets whether the style has to respect its intrinsic aspect ratio.
		/// </summary>
		protected virtual bool V0kD() {
			return currentStyle.KeepIntrinsicAspectRatio;
		}

		/// <summary>
		/// Gets the suitable aspect ratio for shapes that require one.
		/// </summary>
		protected virtual double n0km() {
			// Width-to-height ratios used when the intrinsic aspect ratio is kept. For example, 2
			// means the effective box is twice as wide as it is high.
			switch (q0cC()) {
				case ShapeNodeShape.ShearedRectangle:
				case ShapeNodeShape.ShearedRectangle2:
				case ShapeNodeShape.Trapez:
				case ShapeNodeShape.Trapez2:
				case ShapeNodeShape.FatArrow:
				case ShapeNodeShape.FatArrow2:
				case ShapeNodeShape.Pill:
					return 2;
				case ShapeNodeShape.Hexagon2:
					return 0.8660258075690656;
				case ShapeNodeShape.Triangle:
				case ShapeNodeShape.Triangle2:
					return 1.1547;
				case ShapeNodeShape.Star6:
					return 0.8660254;
				case ShapeNodeShape.Star5:
				case ShapeNodeShape.Star5Up:
					return 1.0514622;
				case ShapeNodeShape.Hexagon:
					return 1.1547;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Re-creates or updates the outline visualization.
		/// </summary>
		protected virtual void t0Sm() {
			// Only path-based shapes reach the assignments below. The default branch returns
			// before brush, pen and aspect ratio are copied, so pathStyle keeps stale values for
			// the other shapes, and they never read it.
			bool keepAspectRatio = V0kD();
			switch (q0cC()) {
				case ShapeNodeShape.Star5:
					// Star shapes use a different outline when the aspect ratio is kept, so this
					// choice must stay in line with the ratio that n0km() returns for the same
					// shape.
					pathStyle.Path = keepAspectRatio ? c39C.z3Qg : c39C.i39n;
					break;
				case ShapeNodeShape.ShearedRectangle:
					pathStyle.Path = c39C.b39t;
					break;
				case ShapeNodeShape.Star8:
					pathStyle.Path = c39C.e39Y;
					break;
				case ShapeNodeShape.Octagon:
					pathStyle.Path = c39C.w3Qw;
					break;
				case ShapeNodeShape.FatArrow2:
					pathStyle.Path = c39C.t3QE;
					break;
				case ShapeNodeShape.Star6:
					pathStyle.Path = keepAspectRatio ? c39C.L3Q0 : c39C.c39h;
					break;
				case ShapeNodeShape.Star5Up:
					pathStyle.Path = keepAspectRatio ? c39C.z3QS : c39C.G39F;
					break;
				case ShapeNodeShape.ShearedRectangle2:
					pathStyle.Path = c39C.I39u;
					break;
				case ShapeNodeShape.Triangle2:
					pathStyle.Path = c39C.e39s;
					break;
				case ShapeNodeShape.Hexagon:
					pathStyle.Path = c39C.q3Qx;
					break;
				case ShapeNodeShape.Trapez2:
					pathStyle.Path = c39C.L3QW;

					break;
				case ShapeNodeShape.Hexagon2:
					pathStyle.Path = c39C.t3Q3;
					break;
				case ShapeNodeShape.Triangle:
					pathStyle.Path = c39C.p39m;
					break;
				case ShapeNodeShape.Trapez:
					pathStyle.Path = c39C.s39z;
					break;
				case ShapeNodeShape.Diamond:
					pathStyle.Path = c39C.N3QV;

					break;
				case ShapeNodeShape.FatArrow:
					pathStyle.Path = c39C.c3QP;
					break;
				default:
					return;
			}
			// The brush and pen are copied on every call, so changes to the current style reach
			// the delegated path renderer on the next lookup.
			pathStyle.Brush = m0Jh();
			pathStyle.Pen = GetPen();
			// A ratio of 0 is passed when the style does not keep its intrinsic aspect ratio.
			pathStyle.AspectRatio = keepAspectRatio ? n0km() : 0;
		}

		/// <summary>
		/// Gets the geometry of this shape instance.
		/// </summary>
		public virtual dxfu D09b() {
			ShapeNodeShape shape = q0cC();
			switch (shape) {
				case ShapeNodeShape.Ellipse:
					RectD rectEllipse = GetEffectiveLayout(Layout);
					// The ellipse outline is approximated by a path built on this dxfu, passed the
					// number 13.
					dxfu ellipse = new dxfu(13);
					ellipse.VxLf(rectEllipse, false);
					return ellipse;
				case ShapeNodeShape.RoundRectangle:
					RectD roundRect = GetEffectiveLayout(Layout);
					// The rounded-rectangle outline uses the configured corner radius. The pill
					// variant below uses half the shorter side instead.
					return dxfu.mxLl(roundRect.X, roundRect.Y, roundRect.Width, roundRect.Height, Y0kp());
				case ShapeNodeShape.Rectangle:
				default:
					dxfu rectangle = new dxfu(4);
					rectangle.VxdB(GetEffectiveLayout(Layout), false);
					return rectangle;
				case ShapeNodeShape.Pill:
					RectD pill = GetEffectiveLayout(Layout);
					double width = pill.Width, height = pill.Height;
					double radius = Math.Min(width, height) * 0.5d;
					return dxfu.mxLl(pill.X, pill.Y, width, height, radius);
				case ShapeNodeShape.Triangle:
				case ShapeNodeShape.Triangle2:
				case ShapeNodeShape.ShearedRectangle:
				case ShapeNodeShape.ShearedRectangle2:
				case ShapeNodeShape.Trapez:
				case ShapeNodeShape.Trapez2:
				case ShapeNodeShape.Star5:
				case ShapeNodeShape.Star6:
				case ShapeNodeShape.Star8:
				case ShapeNodeShape.FatArrow:
				case ShapeNodeShape.FatArrow2:
				case ShapeNodeShape.Diamond:
				case ShapeNodeShape.Octagon:
				case ShapeNodeShape.Hexagon:
				case ShapeNodeShape.Hexagon2:
				case ShapeNodeShape.Star5Up:
					return pathStyle.Renderer.a04t(xgyX, pathStyle).D09b();
			}
		}

		/// <summary>
		/// While the rendering should use <see cref="Layout"/> directly to respect the active layout, for calculation purposes this method
		/// adapts the layout so that this style can correctly deal with resizing to a new rectangle.
		/// </summary>
		private RectD GetEffectiveLayout(GxoV originalLayout) {
			// When the intrinsic aspect ratio is kept, the node box is shrunk to the largest
			// rectangle of ratio n0km() that fits inside it, centred on both axes. Example: a 200
			// x 50 layout with ratio 2 gives 100 x 50 at x offset 50; a 50 x 200 layout with ratio
			// 2 gives 50 x 25 at y offset 87.5.
			if (V0kD()) {
				double originalWidth = originalLayout.Width;
				double originalHeight = originalLayout.Height;
				// A zero height makes this ratio infinite, or NaN when the width is zero as well.
				// The infinite case takes the first branch and keeps the zero height.
				double originalAspectRatio = originalWidth / originalHeight;
				double aspectRatio = n0km();
				double r,
					renderedHeight;
				// A box wider than the target ratio keeps its height and gets its width cut.
				// Otherwise it keeps its width and gets its height cut, so the result never
				// exceeds the original box.
				if (originalAspectRatio > aspectRatio) {
					r = aspectRatio * originalHeight;
					renderedHeight = originalHeight;
				} else {
					r = originalWidth;
					renderedHeight = originalWidth / aspectRatio;
				}
				double width = r;
				double height = renderedHeight;
				double x = originalLayout.X + (originalWidth - width) * 0.5;
				double y = originalLayout.Y + (originalHeight - height) * 0.5;
				return new RectD(x, y, width, height);
			} else {
				// Without aspect-ratio handling the layout is only converted to a RectD, so
				// calculations use the full node box.
				return mxor.cxoI(originalLayout);
			}
		}
		
		private ShapeNodeStyle currentStyle;
		private INode currentNode;
		/// <summary>
		/// This is a single path style reused for every path-based shape. t0Sm() replaces its path,
		/// brush, pen and ratio before each use, so concurrent use for different nodes would
		/// interfere.
		/// </summary>
		private readonly GeneralPathNodeStyle pathStyle = new GeneralPathNodeStyle(c39C.L3Qc) {
			Brush = null,
			Pen = null
		};
		/// <summary>
		/// The default corner radius is applied only to the RoundRectangle shape.
		/// </summary>
		private double cornerRadius = 10d;
	}
}
