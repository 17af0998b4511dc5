/*
 * Answers type lookups for a port: a request for uxZs returns the port's style, any other type is
 * first asked of the style renderer's context, then matched against the recognised types below,
 * and anything still unmatched goes to the fallback lookup.
 */
using System;
  using zaldaNia.Geometry;
namespace zxGs;

/// <summary>
/// Provides support for various optional interfaces for a port.
/// </summary>
internal class QxF9:KxDl<YxZ2>{
	protected override object a04w(YxZ2 port,Type type,VxaX lookup,VxaX fallback){
		if(type==typeof(uxZs)){
			return port.Style;
			}
		uxZs style=port.Style;
		// This check comes before the built-in defaults, so a style can replace any of them,
		// including the drag handler.
		object styleResult=style.Renderer.GetContext(port,style).Lookup(type);
		if(styleResult!=null)
			return styleResult;
		if(type==typeof(cxFp)){
			return  oxhW.Uxhe;
			}
else if(type==typeof(Rxmr)){
			return new uxha(port);
			}
else if(type==typeof(sxO6)){
			sxO6 handler;
			// A handler offered by the port's location model wins; only when there is none is a
			// new DxFQ drag handler created for the port.
			handler=PxaH.TxaJ<sxO6>(port.m0yL.D0L6.GetContext(port ,port.m0yL));
			if(handler!=null)
				return handler;
			return new DxFQ(port);
			}
else if(type==typeof(QxAM)){
			return new SxFD(Xx6i.wxvx(port));
			}
else if(type==typeof(qxDu)){
			return GxhL.Yxhy;
			}
else if(type==typeof(xxFX)){
			return cxhG.yxh8;
			}
else
		if(type==typeof(DxDI)){
			return mxDi.FromPoint(Xx6i.yxvw(port));
			}
		return fallback.Lookup(type);
		}
	public YxZ2 a(){
		return bxDr;
		}
	public void a(YxZ2 port){
		base.a(port);
		}
	public QxF9():this(null){
		}
	public QxF9(YxZ2 port):base(port){
		}
	}
