using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Encapsulates layout information for the time paths.
	/// </summary>
	internal class bVqe
	{
		private readonly LqyC graph;

		// timeline helpers
		private TlzK timeline = null;

		// the layer handling rule the helper nodes are registered with
		private chOO layerRule = null;

		// layouts for the stations
		private rAp6[] stationNodes;
		// whether the station nodes have been registered
		private bool stationsRegistered = false;
		// layouts for the tracks
		private rAp6[] trackNodes;
		// whether the track nodes have been registered
		private bool tracksRegistered = false;

		// the help nodes between neighboring stations
		private rAp6[] stationSeparators;
		// the help nodes between neighboring tracks
		private rAp6[] trackSeparators;

		// the buffer area
		private oqwb bufferArea;

		internal bVqe(LqyC g)
		{
			graph = g;

			// the timeline structure
			TlzK candidate = TlzK.qlzC(g);

			// only take a info if we actually got any timeline
			if (candidate != null && candidate.DYFa().Count > 0 && candidate.eYFs().Count > 0)
			{
				timeline = candidate;

				// init the layer handling rule
				layerRule = new chOO(g);

				// init the buffer area
				bufferArea = new oqwb();
			}
		}

		/// <summary>
		/// Gets the timeline this view is based on.
		/// Helps to query information on stations and tracks.
		/// </summary>
		internal virtual TlzK b()
		{
			return timeline;
		}

		/// <summary>
		/// Returns whether the node is part of the buffer area.
		/// </summary>
		internal virtual bool a(rAp6 node)
		{
			return bufferArea != null && bufferArea.Contains(node);
		}

		/// <summary>
		/// Gets whether there exists a layout for the stations.
		/// </summary>
		internal virtual bool c()
		{
			return stationsRegistered;
		}

		/// <summary>
		/// Gets whether there exists a layout for the tracks.
		/// </summary>
		internal virtual bool d()
		{
			return tracksRegistered;
		}

		/// <summary>
		/// Registers the station nodes and their separators with the layer handling rule.
		/// </summary>
		internal virtual void e()
		{
			if (timeline == null)
			{
				return;
			}
			if (!stationsRegistered)
			{
				for (int i = 0; i < stationNodes.Length; i++)
				{
					layerRule.xjbP(stationNodes[i]);
				}
				for (int i = 0; i < stationSeparators.Length; i++)
				{
					layerRule.xjbP(stationSeparators[i]);
				}
				stationsRegistered = true;
			}
		}

		/// <summary>
		/// Resets the layer handling rule.
		/// </summary>
		internal virtual void f()
		{
			if (timeline == null)
			{
				return;
			}
			layerRule.xY6i();
			stationsRegistered = false;
			tracksRegistered = false;
		}

		/// <summary>
		/// Registers the track nodes and their separators with the layer handling rule.
		/// </summary>
		internal virtual void Vjew()
		{
			if (timeline == null)
			{
				return;
			}
			if (!tracksRegistered)
			{
				for (int i = 0; i < trackNodes.Length; i++)
				{
					layerRule.xjbP(trackNodes[i]);
				}
				for (int i = 0; i < trackSeparators.Length; i++)
				{
					layerRule.xjbP(trackSeparators[i]);
				}
				tracksRegistered = true;
			}
		}

		/// <summary>
		/// Registers the nodes of the tracks and the stations.
		/// </summary>
		internal virtual void BjeZ()
		{
			Vjew();
			e();
		}

		private vAxE GetBounds()
		{
			if (timeline == null)
			{
				return null;
			}
			double minX = double.MaxValue;
			double maxX = double.MinValue;
			double minY = double.MaxValue;
			double maxY = double.MinValue;
			IIterator stationCursor = timeline.DYFa().b();
			while (stationCursor.HasNext())
			{
				alzP station = (alzP) stationCursor.Next();
				minX = Math.Min(minX, station.XYFe());
				maxX = Math.Max(maxX, station.XYFe() + station.MYFv());
			}
			IIterator trackCursor = timeline.eYFs().b();
			while (trackCursor.HasNext())
			{
				zhHu track = (zhHu) trackCursor.Next();
				minY = Math.Min(minY, track.XYFe());
				maxY = Math.Max(maxY, track.XYFe() + track.HYT3());
			}
			return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Creates the nodes for the tracks and the stations.
		/// </summary>
		internal virtual void i()
		{
			// first retrieve the current bounds
			vAxE bounds = GetBounds();
			if (bounds == null)
			{
				return;
			}

			//
			// Y-Axis -> tracks
			//

			qqOh tracks = timeline.eYFs();
			trackNodes = new rAp6[tracks.Count + 1];
			int trackIndex = 0;
			zhHu previousTrack = null;

			// loop through the tracks
			IIterator trackCursor = tracks.b();
			while (trackCursor.HasNext())
			{
				zhHu track = (zhHu) trackCursor.Next();
				double height = track.HYTq();
				double y = track.XYFe();
				if (previousTrack != null)
				{
					// add the support of the previous track
					height += previousTrack.jYTR();
					y -= previousTrack.jYTR();
				}
				trackNodes[trackIndex] = CreateNode(bounds.X, y, bounds.Width, height);
				previousTrack = track;
				trackIndex++;
			}
			double lastHeight = previousTrack.jYTR();
			double lastY = bounds.Y + bounds.Height - previousTrack.jYTR();
			trackNodes[trackIndex] = CreateNode(bounds.X, lastY, bounds.Width, lastHeight);

			//
			// X-Axis -> stations
			//

			qqOh stations = timeline.DYFa();
			stationNodes = new rAp6[stations.Count + 1];
			int stationIndex = 0;
			alzP previousStation = null;

			// loop through the stations
			IIterator stationCursor = stations.b();
			while (stationCursor.HasNext())
			{
				alzP station = (alzP) stationCursor.Next();
				double width = station.sYF1();
				double x = station.XYFe();
				if (previousStation != null)
				{
					// add the right time support of the last station
					width += previousStation.IYF9();
					x -= previousStation.IYF9();
				}
				stationNodes[stationIndex] = CreateNode(x, bounds.Y, width, bounds.Height);
				previousStation = station;
				stationIndex++;
			}
			double lastWidth = previousStation.IYF9();
			double lastX = bounds.X + bounds.Width - previousStation.IYF9();
			stationNodes[stationIndex] = CreateNode(lastX, bounds.Y, lastWidth, bounds.Height);

			//
			// init intersections
			//
			GjMK();
			n();
		}

		/// <summary>
		/// Returns a single time path node layout.
		/// </summary>
		private rAp6 CreateNode(double x, double y, double width, double height)
		{
			// configure the output node
			rAp6 node = graph.tjbA();

			// resize the node
			graph.Mjem(node, width, height);
			graph.Hje1(node, x, y);

			return node;
		}

		/// <summary>
		/// Writes the positions of the helper nodes back to the timeline and removes the helper nodes.
		/// </summary>
		internal virtual void sj2T()
		{
			if (timeline == null)
			{
				return;
			}

			//
			// build the grid from the moved anchor nodes
			//

			// the track anchors
			zhHu previousTrack = null;
			IIterator trackCursor = timeline.eYFs().b();
			int trackIndex = 0;
			while (trackCursor.HasNext())
			{
				zhHu track = (zhHu) trackCursor.Next();
				double start = graph.yj2l(trackNodes[trackIndex]).Y;
				if (previousTrack != null)
				{
					start += previousTrack.jYTR();
				}
				track.LYFM(start);
				eAYX nextLayout = graph.yj2l(trackNodes[trackIndex + 1]);
				track.SYTY(nextLayout.Y + track.jYTR() - start);
				previousTrack = track;
				trackIndex++;
			}

			// the station anchors
			alzP previousStation = null;
			IIterator stationCursor = timeline.DYFa().b();
			int stationIndex = 0;
			while (stationCursor.HasNext())
			{
				alzP station = (alzP) stationCursor.Next();
				double start = graph.yj2l(stationNodes[stationIndex]).X;
				if (previousStation != null)
				{
					start += previousStation.IYF9();
				}
				station.LYFM(start);
				eAYX nextLayout = graph.yj2l(stationNodes[stationIndex + 1]);
				station.aYF0(nextLayout.X + station.IYF9() - start);
				previousStation = station;
				stationIndex++;
			}

			//
			// remove the helper nodes
			//
			for (int i = 0; i < stationNodes.Length; i++)
			{
				graph.ejbq(stationNodes[i]);
			}
			for (int i = 0; i < trackNodes.Length; i++)
			{
				graph.ejbq(trackNodes[i]);
			}
			for (int i = 0; i < stationSeparators.Length; i++)
			{
				graph.ejbq(stationSeparators[i]);
			}
			for (int i = 0; i < trackSeparators.Length; i++)
			{
				graph.ejbq(trackSeparators[i]);
			}

			//
			// cleanup local attributes
			//
			stationNodes = null;
			trackNodes = null;
			stationSeparators = null;
			trackSeparators = null;
			timeline = null;
		}

		/// <summary>
		/// Stretches the station nodes to the vertical extent of the tracks.
		/// </summary>
		internal virtual void Kj26()
		{
			// get the bounds
			double minY = double.MaxValue;
			double maxY = double.MinValue;
			for (int i = 0; i < trackNodes.Length; i++)
			{
				rAp6 node = trackNodes[i];
				eAYX layout = graph.yj2l(node);
				minY = Math.Min(minY, layout.Y);
				maxY = Math.Max(maxY, layout.Y + layout.Vj2V);
			}

			// get the offset
			double height = maxY - minY;
			for (int i = 0; i < stationNodes.Length; i++)
			{
				rAp6 node = stationNodes[i];
				eAYX layout = graph.yj2l(node);
				layout.Mjem(layout.Aj2A, height);
				layout.Hje1(layout.X, minY);
			}
			GjMK();
			n();
		}

		/// <summary>
		/// Stretches the track nodes to the horizontal extent of the stations.
		/// </summary>
		internal virtual void fjbI()
		{
			// get the bounds
			double minX = double.MaxValue;
			double maxX = double.MinValue;
			for (int i = 0; i < stationNodes.Length; i++)
			{
				eAYX layout = graph.yj2l(stationNodes[i]);
				minX = Math.Min(minX, layout.X);
				maxX = Math.Max(maxX, layout.X + layout.Aj2A);
			}

			// get the offset
			double width = maxX - minX;
			for (int i = 0; i < trackNodes.Length; i++)
			{
				eAYX layout = graph.yj2l(trackNodes[i]);
				layout.Mjem(width, layout.Vj2V);
				layout.Hje1(minX, layout.Y);
			}
			GjMK();
			n();
		}

		/// <summary>
		/// Ensures that the intersection help nodes are in line.
		/// </summary>
		internal virtual void GjMK()
		{
			if (timeline == null)
			{
				return;
			}

			// init the array with the intersection help nodes
			if (stationSeparators == null)
			{
				stationSeparators = new rAp6[stationNodes.Length - 1];
			}

			// get the height above the first track
			double y = graph.rjaO(trackNodes[0]);
			int index = 0;
			IIterator stationCursor = timeline.DYFa().b();
			while (stationCursor.HasNext())
			{
				alzP station = (alzP) stationCursor.Next();
				rAp6 separator;
				if (stationSeparators[index] == null)
				{
					separator = CreateNode(0.0, 0.0, station.IYFu() - station.sYF1() - station.IYF9(), 1.0);
					stationSeparators[index] = separator;
				}
				else
				{
					separator = stationSeparators[index];
				}

				// compute the center
				eAYX layout = graph.yj2l(stationNodes[index]);
				double left = layout.X + layout.Aj2A;
				double right = graph.yj2l(stationNodes[index + 1]).X;
				graph.djKu(separator, left + (right - left) * 0.5, y);
				index++;
			}
		}

		/// <summary>
		/// Ensures that the intersection help nodes are in line.
		/// </summary>
		internal virtual void n()
		{
			if (timeline == null)
			{
				return;
			}

			// init the array with the intersection help nodes
			if (trackSeparators == null)
			{
				trackSeparators = new rAp6[trackNodes.Length - 1];
			}

			// get the width left of the first station
			double x = graph.nja3(stationNodes[0]);
			int index = 0;
			IIterator trackCursor = timeline.eYFs().b();
			while (trackCursor.HasNext())
			{
				zhHu track = (zhHu) trackCursor.Next();
				rAp6 separator;
				if (trackSeparators[index] == null)
				{
					separator = CreateNode(0.0, 0.0, 1.0, track.JYTH() - track.HYTq() - track.jYTR());
					trackSeparators[index] = separator;
				}
				else
				{
					separator = trackSeparators[index];
				}

				// compute the center
				eAYX layout = graph.yj2l(trackNodes[index]);
				double top = layout.Y + layout.Vj2V;
				double bottom = graph.yj2l(trackNodes[index + 1]).Y;
				graph.djKu(separator, x, top + (bottom - top) * 0.5);
				index++;
			}
		}

	}
}
