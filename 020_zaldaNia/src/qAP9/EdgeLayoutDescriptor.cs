/*
 * Holds three edge-layout distances behind virtual getters and setters: a minimum distance
 * starting at 0, and minimum first and last segment lengths starting at 15. Every setter accepts
 * zero but rejects a negative value with ArgumentException, keeping the old value.
 */
using System;

namespace qAP9;

public class EdgeLayoutDescriptor
{
	private double minimumDistance;

	private double minimumFirstSegmentLength = 15.0;

	private double minimumLastSegmentLength = 15.0;

	[System.Runtime.CompilerServices.SpecialName]
	public virtual double kjzU()
	{
		return minimumDistance;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void VjzF(double a)
	{
		if (a < 0.0)
		{
			throw new ArgumentException();
		}
		minimumDistance = a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual double ljNy()
	{
		return minimumFirstSegmentLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void OjNS(double a)
	{
		if (a < 0.0)
		{
			throw new ArgumentException("Negative minimum first segment length: " + a);
		}
		minimumFirstSegmentLength = a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual double ajN4()
	{
		return minimumLastSegmentLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void IjNQ(double a)
	{
		if (a < 0.0)
		{
			throw new ArgumentException("Negative minimum last segment length: " + a);
		}
		minimumLastSegmentLength = a;
	}

	[NotNull]
	public virtual EdgeLayoutDescriptor YjbH()
	{
		// The copy goes through the virtual getters and setters, so subclass overrides take part,
		// yet the result is always a plain EdgeLayoutDescriptor.
		EdgeLayoutDescriptor copy = new EdgeLayoutDescriptor();
		copy.OjNS(ljNy());
		copy.IjNQ(ajN4());
		copy.VjzF(kjzU());
		return copy;
	}
}
