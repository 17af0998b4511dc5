/*
 * Wraps an embedding and a numeric limit, starting at long.MaxValue, and builds a fresh UVO1 from
 * both on every call, so a changed limit applies to the next operation.
 */
namespace qAP9
{
	internal class TVYZ
	{
		private XV3n embedding;
		private long limit = long.MaxValue;

		public TVYZ(XV3n d)
		{
			embedding = d;
		}

		public virtual long a()
		{
			return limit;
		}

		public virtual void a(long value)
		{
			limit = value;
		}

		public virtual void a(Phhn edges)
		{
			new UVO1(embedding, limit).a(edges);
		}

		public virtual int b(Phhn edges)
		{
			return new UVO1(embedding, limit).b(edges);
		}

		public virtual void a(int count, Phhn edges)
		{
			new UVO1(embedding, limit).a(count, edges);
		}

		public virtual void c(Phhn edges)
		{
			a(-1, edges);
		}
	}
}
