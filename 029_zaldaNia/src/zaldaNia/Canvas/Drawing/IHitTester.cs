/*
 * Declares enumeration of the items hit at a location; the internal variant also takes an explicit
 * canvas context, and both methods are marked never to return null.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Drawing
{
	public interface IHitEnumerator<T>
	{
        [NotNull]
		IEnumerable<T> EnumerateHits(PointD location);
	}

	internal interface IInternalHitEnumerator<T> : IHitEnumerator<T>
	{
		[NotNull]
        IEnumerable<T> EnumerateHitsInContext(PointD location, ICanvasContext context);
	}
}
