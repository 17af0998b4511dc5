/*
 * Contract for a time-driven animation: Initialize, repeated Animate calls with a time, then
 * CleanUp.
 */
using System;

namespace jhp8
{
	public interface IAnimation
	{
		void Initialize();

		void Animate(double time);

		void CleanUp();

		TimeSpan PreferredDuration { get; }
	}
}
