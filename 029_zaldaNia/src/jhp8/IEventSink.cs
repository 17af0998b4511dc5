/*
 * Internal sink that attaches to and detaches from an event source.
 */
namespace jhp8
{
	internal interface IEventSink
	{
		void Attach([Lh03] CRxw<eRgm> source);

		void Detach([Lh03] CRxw<eRgm> source);
	}
}
