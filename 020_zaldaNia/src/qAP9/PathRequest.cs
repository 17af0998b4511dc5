using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9 {

	/// <summary>
	/// Path request for a whole edge whose route is split into one or more inner path requests.
	/// The source side of this request follows the first inner request, the target side follows the last one.
	/// </summary>
	internal class EdgePathRequest : iACM {
		private Lqf3 path2PathRequestsList;
		private oqwb mergedRequests;
		private IList<object> ports;

		/// <summary>
		/// Constructs an instance with a single inner request.
		/// </summary>
		public EdgePathRequest(Edge edge, YlMA sp, YlMA tp, eAsJ profile) : base(edge, sp, tp, profile, profile.b(edge), profile.c(edge)) {

			mergedRequests = new oqwb();
			ports = lj74().Ej75;
			path2PathRequestsList = new Lqf3(1);

			FAwc edgeBusDescriptors = AjkV();
			a(0, new iACM(edge, sp, tp, profile, new DAKe(lj74()), edgeBusDescriptors.a(true), edgeBusDescriptors.a(false)));
		}

		// resets the found paths of all inner requests
		internal virtual void a() {
			for (int i = 0; i < path2PathRequestsList.get_Count(); i++) {
				((iACM) path2PathRequestsList.get_Item(i)).gj7a(null);
			}
		}

		/// <summary>
		/// Also applies the source candidates to the first inner request.
		/// </summary>
		internal override void Jj7t(ICollection<object> f) {
			base.Jj7t(f);
			((iACM) path2PathRequestsList.get_Item(0)).Jj7t(f);
		}

		/// <summary>
		/// Also applies the target candidates to the last inner request.
		/// </summary>
		internal override void Nj7L(ICollection<object> f) {
			base.Nj7L(f);
			((iACM) path2PathRequestsList.get_Item(path2PathRequestsList.get_Count() - 1)).Nj7L(f);
		}

		/// <summary>
		/// Returns list containing the inner request for each path to be routed.
		/// </summary>
		/// <returns>list containing the inner request for each path to be routed</returns>
		internal virtual IList<object> b() {
			return path2PathRequestsList;
		}

		/// <summary>
		/// Returns the inner request of the first path.
		/// </summary>
		/// <returns>the inner request of the first path</returns>
		internal virtual iACM c() {
			return (iACM) path2PathRequestsList.get_Item(0);
		}

		/// <summary>
		/// Returns the inner request of the last path.
		/// </summary>
		/// <returns>the inner request of the last path</returns>
		internal virtual iACM d() {
			return (iACM) path2PathRequestsList.get_Item(path2PathRequestsList.get_Count() - 1);
		}

		/// <summary>
		/// Returns the list taken from the cost and configuration cache on construction.
		/// </summary>
		/// <returns>the list</returns>
		internal virtual IList<object> e() {
			return ports;
		}

		/// <summary>
		/// Splits the given inner request at the given port: the given request now ends at the port and a new request from the port to the former target is inserted after it.
		/// </summary>
		/// <returns>the new inner request or <code>null</code> if the given request is not contained in this</returns>
		internal virtual iACM a(iACM request, YlMA port) {
			int index = path2PathRequestsList.IndexOf(request);
			if (index < 0) {
				return null;
			} else {
				iACM split = new iACM(request.Jj7D(), port, request.Target, request.Hjkq(), request.lj74().YjbH(), Eqfc.sqfd, request.rjkA());
				request.Nj7w(port);
				request.Nj7L(Eqfc.sqfd);
				// insert the new request into the path list in the right position
				a(index + 1, split);
				return split;
			}
		}

		/// <summary>
		/// Inserts a new inner request at the desired position; the source or target of this request is updated if the first or last inner request changes.
		/// </summary>
		internal virtual void a(int index, iACM request) {

			path2PathRequestsList.b(path2PathRequestsList.get_Count() + 1);

			path2PathRequestsList.Insert(index, request);
			mergedRequests.Add(request);
			if (index == 0 && !ReferenceEquals(Xj78, request.Xj78)) {
				// the first
				Oj7f(request.Xj78);
				Jj7t(request.Oj7z());
			}
			if (index == path2PathRequestsList.get_Count() - 1 && !ReferenceEquals(Target, request.Target)) {
				// the last
				Nj7w(request.Target);
				Nj7L(request.rjkA());
			}
		}

		/// <summary>
		/// Combines the given request with the next one and removes the next request from the list of requests to be routed.
		/// </summary>
		/// <exception cref="System.ArgumentException">if there's no next path request to combine with</exception>
		internal virtual void a(iACM request) {
			int index = path2PathRequestsList.IndexOf(request);
			if (index < 0) {
				throw new System.ArgumentException("There is no next path request to combine with!");
			}
			if (index == path2PathRequestsList.get_Count() - 1) {
				throw new System.ArgumentException("There is no next path request to combine with!");
			} else {
				iACM next = (iACM) path2PathRequestsList.get_Item(index + 1);
				iACM combined = new iACM(request.Jj7D(), request.Xj78, next.Target, request.Hjkq(), request.lj74().YjbH(), request.Oj7z(), next.rjkA());
				mergedRequests.Remove(request);
				mergedRequests.Remove(next);
				path2PathRequestsList.rm(index);
				path2PathRequestsList.rm(index);
				a(index, combined);
			}
		}

		/// <summary>
		/// Combines the given request with the previous one and removes the previous request from the list of requests to be routed.
		/// </summary>
		/// <exception cref="System.ArgumentException">if there's no previous path request to combine with</exception>
		internal virtual void b(iACM request) {
			int index = path2PathRequestsList.IndexOf(request);
			if (index < 1) {
				throw new System.ArgumentException("There is no previous path request to combine the given request with!");
			}
			a((iACM) path2PathRequestsList.get_Item(index - 1));
		}

		/// <summary>
		/// Checks whether the given request is one of the inner requests of this instance.
		/// </summary>
		internal virtual bool c(iACM request) {
			return mergedRequests.Contains(request);
		}

		internal override BAZ3 pj7n() {
			throw new System.InvalidOperationException("Should not query pre-routing result on EdgePathRequest - query on inner PathRequest(s) instead.");
		}

		internal override void Hj7s(BAZ3 f) {
			throw new System.InvalidOperationException("Should not set pre-routing result on EdgePathRequest - set on inner PathRequest(s) instead.");
		}

		internal override void gj7a(Path f) {
			throw new System.InvalidOperationException("Should not set found path on EdgePathRequest, but on inner PathRequest(s).");
		}
	}


	///<summary>
	/// A path request contains all necessary information
	/// to submit a pathfinder request.
	///</summary>
	public class iACM {

		private YlMA sourcePort;
		private YlMA targetPort;
		private readonly Edge edge;
		private readonly rAp6 sourceNode;
		private readonly rAp6 targetNode;
		private readonly qAKz cache;
		private readonly eAsJ owner;

		private ICollection<object> ports;
		private ICollection<object> grp;
		private FAwc portCandidates;
		private WAXI temporaryPort;
		private Path path;
		private BAZ3 preRoutingResult;
		private ulb3[] pathEntries;
		private Lqf3 storedEntries;

		private iACM(Edge edge, YlMA sourcePort, YlMA targetPort, eAsJ owner, qAKz cache) {
			this.edge = edge;
			this.sourcePort = sourcePort;
			this.targetPort = targetPort;
			sourceNode = edge.Source;
			targetNode = edge.Target;
			this.owner = owner;
			this.cache = cache;
		}

		internal iACM(Edge edge, YlMA sourcePort, YlMA targetPort, eAsJ owner, qAKz cache, FAwc busDescriptors) : this(edge, sourcePort, targetPort, owner, cache) {
			portCandidates = busDescriptors;
			ports = busDescriptors.a(true);
			grp = busDescriptors.a(false);
		}

		internal iACM(Edge edge, YlMA sourcePort, YlMA targetPort, eAsJ owner, qAKz cache, ICollection<object> sourceCandidates, ICollection<object> targetCandidates) : this(edge, sourcePort, targetPort, owner, cache) {
			ports = sourceCandidates;
			grp = targetCandidates;
			a();
		}

		internal virtual Edge Jj7D() {
			return edge;
		}

		/// <summary>
		/// Gets the source port node.
		/// </summary>
		public virtual YlMA Xj78 {
			get { return sourcePort; }
		}

		internal virtual void Oj7f(YlMA port) {
			sourcePort = port;
		}

		/// <summary>
		/// Gets the target port node.
		/// </summary>
		public virtual YlMA Target {
			get { return targetPort; }
		}

		internal virtual void Nj7w(YlMA port) {
			targetPort = port;
		}

		/// <summary>
		/// Returns the source of the edge of this request.
		/// </summary>
		/// <returns> the source of the edge of this request</returns>
		internal virtual rAp6 Hj7Z() {
			return sourceNode;
		}

		/// <summary>
		/// Returns the target of the edge of this request.
		/// </summary>
		/// <returns> the target of the edge of this request</returns>
		internal virtual rAp6 Cj7y() {
			return targetNode;
		}

		/// <summary>
		/// Returns the cost- and configuration cache for this request.
		/// </summary>
		/// <returns> the cost- and configuration cache for this request</returns>
		public virtual qAKz lj74() {
			return cache;
		}

		/// <summary>
		/// Returns the source port candidates.
		/// </summary>
		public virtual ICollection<object> Oj7z() {
			return ports;
		}

		internal virtual void Jj7t(ICollection<object> candidates) {
			ports = candidates;
			a();
		}

		/// <summary>
		/// Returns the target port candidates.
		/// </summary>
		public virtual ICollection<object> rjkA() {
			return grp;
		}

		internal virtual void Nj7L(ICollection<object> candidates) {
			grp = candidates;
			a();
		}

		/// <summary>
		/// Returns the port candidate descriptor of this request.
		/// </summary>
		/// <returns> the port candidate descriptor</returns>
		internal virtual FAwc AjkV() {
			return portCandidates;
		}

		internal virtual eAsJ Hjkq() {
			return owner;
		}

		/// <summary>
		/// Returns the found path.
		/// </summary>
		public virtual Path wjkh() {
			return path;
		}

		/// <summary>
		/// Sets the specified path for this request.
		/// </summary>
		/// <param name="foundPath">specified path to use</param>
		internal virtual void gj7a(Path foundPath) {
			path = foundPath;
			pathEntries = foundPath != null ? ElbN.a(foundPath, this, portCandidates, null) : null;
		}

		/// <summary>
		/// Checks whether the source port belongs to the source of the edge.
		/// </summary>
		internal virtual bool ljkR() {
			return sourcePort.tYlv() == sourceNode;
		}

		/// <summary>
		/// Checks whether the target port belongs to the target of the edge.
		/// </summary>
		internal virtual bool FjkG() {
			return targetPort.tYlv() == targetNode;
		}

		/// <summary>
		/// Checks whether source port is temporary.
		/// </summary>
		internal virtual bool AjkP() {
			return temporaryPort != null && temporaryPort.a() == sourcePort.tYlv();
		}

		/// <summary>
		/// Checks whether target port is temporary.
		/// </summary>
		internal virtual bool Ljkj() {
			return temporaryPort != null && temporaryPort.a() == targetPort.tYlv();
		}

		/// <summary>
		/// Checks whether the source or the target port is temporary.
		/// </summary>
		internal virtual bool rjkY() {
			return AjkP() || Ljkj();
		}

		/// <summary>
		/// Sets the temporary port.
		/// 
		/// </summary>
		internal virtual void Sjku(WAXI port) {
			temporaryPort = port;
		}

		/// <summary>
		/// Returns the temporary port.
		/// 
		/// </summary>
		internal virtual WAXI Bjk3() {
			return temporaryPort;
		}

		/// <summary>
		/// Restores previously stored entries or, if there are none, registers the entries of the found path with their cells.
		/// </summary>
		internal virtual void AjkO(Graph graph) {
			if (pathEntries == null) {
				return;
			}
			if (storedEntries != null) {
				for (int i = 0; i < storedEntries.get_Count(); i++) {
					((MAXY.LAXM) storedEntries.get_Item(i)).a();
				}
				((CAMh) graph.ijb7(bALm.DALB)).Set(this, storedEntries);
			} else {
				for (int i = 0; i < pathEntries.Length; i++) {
					ulb3 entry = pathEntries[i];
					entry.HYAt.sYlc().a(entry, this, graph);
				}
			}
		}

		internal virtual void Tjk1(Graph graph) {
			CAMh map = (CAMh) graph.ijb7(bALm.DALB);
			storedEntries = (Lqf3) map.Get(this);
			if (storedEntries != null) {
				for (int i = 0; i < storedEntries.get_Count(); i++) {
					((MAXY.LAXM) storedEntries.get_Item(i)).c();
				}
				map.Set(this, null);
			}
		}

		private void a() {
			if (portCandidates == null) {
				portCandidates = new FAwc(this);
			} else {
				portCandidates.a(this);
			}
		}

		/// <summary>
		/// Queries preliminary pre-routing result.
		/// </summary>
		internal virtual BAZ3 pj7n() {
			return preRoutingResult;
		}

		/// <summary>
		/// Sets preliminary pre-routing result.
		/// </summary>
		internal virtual void Hj7s(BAZ3 result) {
			preRoutingResult = result;
		}
	}
}
