/*
 * Registration checks for layouter features: MjXK first rejects a second instance of the same
 * feature, then runs the a hook that subclasses override.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal abstract class OVsH : TVsA
	{
		public virtual void MjXK(SVDe layouter)
		{
			b(layouter);
			a(layouter);
		}

		protected virtual void a(SVDe layouter)
		{
		}

		protected virtual void b(SVDe layouter)
		{
			IList<object> features = layouter.t();
			for (int i = 0; i < features.Count; i++)
			{
				// Compares exact runtime types, so a subclass or base class of this feature does
				// not count as a duplicate; the prerequisite check below works the same way.
				if (((TVsA)features[i]).GetType() == GetType())
				{
					throw new InvalidOperationException("This feature has already been added: " + GetType().FullName);
				}
			}
		}

		protected virtual void a(SVDe layouter, Type featureType)
		{
			IList<object> features = layouter.t();
			for (int i = 0; i < features.Count; i++)
			{
				if (((TVsA)features[i]).GetType() == featureType)
				{
					return;
				}
			}
			throw new InvalidOperationException("The feature " + featureType.FullName + " must be added to the layouter before adding " + GetType().FullName);
		}
	}
}
