/*
 * Internal registration that attaches to and detaches from a source.
 */
namespace jhp8
{
	internal interface IHandlerRegistration
	{
		void Attach(CRxw<hRtA> source);

		void Detach(CRxw<hRtA> source);
	}
}
