/*
 * Stores a value per node in a Vqa3 and serves it back through the data-provider Get.
 */
namespace qAP9
{
	internal class NodeValueMap : DataProviderBase
	{
		private Vqa3 values;

		public NodeValueMap()
		{
			values = new Vqa3();
		}

		public override object Get(object key)
		{
			return values.b(key);
		}

		public virtual void Set(rAp6 node, object value)
		{
			values.a(node, value);
		}
	}
}
