/*
 * Interface of 32 methods, each taking an EventHandler<wRzD> and returning nothing, so an
 * implementer must accept the same handler type in every slot. Every method carries SpecialName
 * from System.Runtime.CompilerServices, which tells tools and the runtime that the member name has
 * special meaning, in the way event add and remove accessors are flagged. Nothing here defines how
 * the methods relate to one another.
 */
using System;
using System.Runtime.CompilerServices;
namespace jhp8
{
	public interface VGVl
	{
		/// <summary>
		/// The handler is passed as a single value; no return signals whether it was accepted or
		/// was already present.
		/// </summary>
		[SpecialName]
		void YYWd(EventHandler<wRzD> value);
		[SpecialName]
		void DYWx(EventHandler<wRzD> value);
		[SpecialName]
		void xYWk(EventHandler<wRzD> value);
		[SpecialName]
		void OYWc(EventHandler<wRzD> value);
		[SpecialName]
		void VYWg(EventHandler<wRzD> value);
		[SpecialName]
		void LYW5(EventHandler<wRzD> value);
		[SpecialName]
		void OYWo(EventHandler<wRzD> value);
		[SpecialName]
		void EYWW(EventHandler<wRzD> value);
		[SpecialName]
		void kYWX(EventHandler<wRzD> value);
		[SpecialName]
		void fYWJ(EventHandler<wRzD> value);
		[SpecialName]
		void hYWK(EventHandler<wRzD> value);
		[SpecialName]
		void DYWC(EventHandler<wRzD> value);
		[SpecialName]
		void zYWr(EventHandler<wRzD> value);
		[SpecialName]
		void nYWt(EventHandler<wRzD> value);
		[SpecialName]
		void WYWL(EventHandler<wRzD> value);
		[SpecialName]
		void cYWn(EventHandler<wRzD> value);
		[SpecialName]
		void HYWs(EventHandler<wRzD> value);
		[SpecialName]
		void OYWa(EventHandler<wRzD> value);
		[SpecialName]
		void aYWD(EventHandler<wRzD> value);
		[SpecialName]
		void nYW8(EventHandler<wRzD> value);
		[SpecialName]
		void NYWI(EventHandler<wRzD> value);
		[SpecialName]
		void xYWf(EventHandler<wRzD> value);
		[SpecialName]
		void eYWw(EventHandler<wRzD> value);
		[SpecialName]
		void aYWZ(EventHandler<wRzD> value);
		[SpecialName]
		void RYWy(EventHandler<wRzD> value);
		[SpecialName]
		void xYWS(EventHandler<wRzD> value);
		[SpecialName]
		void LYW4(EventHandler<wRzD> value);
		[SpecialName]
		void bYWQ(EventHandler<wRzD> value);
		[SpecialName]
		void IYWz(EventHandler<wRzD> value);
		[SpecialName]
		void yYXH(EventHandler<wRzD> value);
		[SpecialName]
		void fYXA(EventHandler<wRzD> value);
		[SpecialName]
		void oYXV(EventHandler<wRzD> value);
	}
}
