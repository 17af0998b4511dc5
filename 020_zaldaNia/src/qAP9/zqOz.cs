using zaldaNia.Annotations;

namespace qAP9
{
	public interface zqOz
	{
		void TjeK();
		[Ohps]
		kq0X cjeC([Ohps] object referenceId, [Ohps] object belowId);
		[Ohps]
		kq0X cjeC([Ohps] object referenceId, [Ohps] object belowId, int p2, int p3 = 0);
		[Ohps]
		kq0X Jjer([Ohps] object referenceId, [Ohps] object aboveId);
		[Ohps]
		kq0X Jjer([Ohps] object referenceId, [Ohps] object aboveId, int p2, int p3 = 0);
		[Ohps]
		kq0X ijet([Ohps] object referenceId, [Ohps] object sameLayerId);
		[Ohps]
		kq0X IjeL([Ohps] object nodeId);
		void kjes([Ohps] object nodeId);
		[Ohps]
		kq0X gjen([Ohps] object nodeId);
	}
}
