/*
 * Priority queue of arbitrary objects with double priorities, built on the nqsj heap. Each
 * inserted object's heap element is stored through the acceptor map and looked up through the
 * provider map. Updates, removal and membership tests therefore go straight to the element instead
 * of searching the heap. Every removal sets the object's entry back to null.
 */
namespace qAP9
{
	class Lqs0
	{
		/// <summary>
		/// used as priority queue
		/// </summary>
		private nqsj queue;

		/// <summary>
		/// maps objects to heap elements of queue
		/// </summary>
		private IDataAcceptor handleWriter;

		private IDataProvider handleReader;

		public Lqs0(int nodeCount, IDataProvider map, IDataAcceptor map2)
		{
			handleReader = map;
			handleWriter = map2;
			queue = new nqsj(nodeCount);
		}

		public virtual void a(object obj, double p)
		{
			nqsj.nqsO f = queue.a(p, obj);
			handleWriter.Set(obj, f);
		}

		public virtual void b(object obj, double p)
		{

			nqsj.nqsO f = (nqsj.nqsO)handleReader.Get(obj);
			queue.a(f, p);
		}

		public virtual void c(object obj, double p)
		{
			nqsj.nqsO f = (nqsj.nqsO)handleReader.Get(obj);
			queue.b(f, p);
		}

		public virtual void d(object obj, double p)
		{
			nqsj.nqsO f = (nqsj.nqsO)handleReader.Get(obj);
			queue.c(f, p);
		}

		public virtual object a()
		{
			nqsj.nqsO f = queue.b();
			// The data is read before removal because nqsj.a(nqsO) nulls the removed element's
			// data and keeps the element for reuse by a later insertion.
			object data = f.sqsm;
			queue.a(f);
			handleWriter.Set(data, null);
			return data;
		}

		public virtual object b()
		{
			return queue.b().sqsm;
		}

		public virtual double c()
		{
			return queue.b().fqs1;
		}

		public virtual bool a(object obj)
		{
			return handleReader.Get(obj) != null;
		}

		public virtual bool d()
		{
			return queue.c();
		}

		public virtual int e()
		{
			return queue.d();
		}

		public virtual double b(object obj)
		{
			return ((nqsj.nqsO)handleReader.Get(obj)).fqs1;
		}

		public virtual void c(object obj)
		{
			nqsj.nqsO f = (nqsj.nqsO)handleReader.Get(obj);
			queue.a(f);
			handleWriter.Set(obj, null);
		}

		public virtual void f()
		{
			// Popping each object in turn also nulls its handle entry, which a plain heap clear
			// would leave behind.
			while (!d())
			{
				a();
			}
			queue.a();
		}

		public virtual void Vjew()
		{
			handleReader = null;
			handleWriter = null;
			queue = null;
		}

	}
}
