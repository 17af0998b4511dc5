using System;

using System.Collections.Generic;

using System.Text;

using zaldaNia.Algorithms;

namespace qAP9 {
	
	/// <summary> Orthogonal representation of a graph in Kandinsky style. For each edge
	/// it stores a shape string (the sequence of directions along the edge) and an
	/// angle at its source node. For each node it stores a node type. It also gives
	/// access to the faces of the underlying planar embedding.
	/// </summary>
	internal class KandinskyGraph {
		private qqOh items;
		
		private eVYW embedding;
		
		private XV3n extendedEmbedding;
		
		private XqXT edgeInfoMap;
		
		private NqCc nodeInfoMap;
		
		private bool ownsEmbedding;
		
		/// <summary> Creates a new instance for a graph and builds its embedding.
		/// </summary>
		/// <param name="graph">graph for which the orthogonal representation will be generated
		/// </param>
		public KandinskyGraph(zaldaNia.Algorithms.Graph graph) : this(new eVYW(graph)) {
			ownsEmbedding = true;
		}
		
		/// <summary> Creates a new instance for an existing embedding.
		/// </summary>
		/// <param name="embedding">the planar embedding.
		/// </param>
		public KandinskyGraph(eVYW embedding) {
			this.embedding = embedding;
			if (this.embedding is XV3n) {
				extendedEmbedding = (XV3n) this.embedding;
			} else {
				extendedEmbedding = null;
				nodeInfoMap = GetGraph().IjbT();
			}
			
			items = new qqOh();
			
			edgeInfoMap = GetGraph().Cjb0();
		}
		
		public KandinskyGraph(XV3n embedding) : this((eVYW) embedding) {
		}
		
		/// <summary> Returns the graph of the embedding.
		/// </summary>
		public virtual zaldaNia.Algorithms.Graph GetGraph() {
			return embedding.j();
		}
		
		public virtual eVYW GetEmbedding() {
			return embedding;
		}
		
		/// <summary> Returns the reverse edge of a given edge.
		/// </summary>
		public virtual zaldaNia.Algorithms.Edge GetReverseEdge(zaldaNia.Algorithms.Edge edge) {
			return embedding.n(edge);
		}
		
		public virtual void SetReverseEdge(zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Edge reverse) {
			embedding.c(edge, reverse);
		}
		
		/// <summary> Returns a cursor over all faces.
		/// </summary>
		public virtual FVuA GetFaces() {
			return embedding.Kj26();
		}
		
		public virtual VVY4 GetOuterFace() {
			return embedding.l();
		}
		
		public virtual void SetOuterFace(VVY4 face) {
			embedding.d(face);
		}
		
		/// <summary> Returns the number of faces.
		/// </summary>
		public virtual int GetFaceCount() {
			return embedding.GjMK();
		}
		
		/// <summary> Returns the face an edge belongs to.
		/// </summary>
		public virtual VVY4 GetFace(zaldaNia.Algorithms.Edge edge) {
			return embedding.cjdR(edge);
		}
		
		public virtual void Refresh() {
			embedding.n();
		}
		
		/// <summary> Sets the angle of each edge incident to a node based on the
		/// first directions of the edge shapes.
		/// </summary>
		public virtual void AssignAnglesFromShapes(rAp6 node) {
			if (node.XApW() == 1) {
				SetAngle(node.GApt, 4);
			}
			if (node.XApW() > 1) {
				fqJR cursor = node.BApE(null);
				zaldaNia.Algorithms.Edge previous = cursor.SjnK;
				cursor.fj57();
				zaldaNia.Algorithms.Edge first = cursor.SjnK;
				do {
					zaldaNia.Algorithms.Edge current = cursor.SjnK;
					int previousDirection = GetFirstDirection(previous);
					int angle = VVeD.a(GetFirstDirection(current) - previousDirection).f();
					SetAngle(current, angle);
					previous = current;
					cursor.qjnW();
				}
				while (cursor.SjnK != first);
			}
		}
		
		public virtual void ResetEmbedding() {
			embedding.cjdR();
		}
		
		public virtual BVuo GetFaceMap() {
			return embedding.p();
		}
		
		public virtual void SetFaceMap(BVuo faceMap) {
			embedding.a(faceMap);
		}
		
		/// <summary> Checks if the embedding is planar.
		/// </summary>
		public virtual bool IsPlanar() {
			return embedding.q();
		}
		
		public virtual void HandleEdgeSplit(zaldaNia.Algorithms.Edge edge) {
			embedding.rj5e(edge);
		}
		
		public virtual bool IsReversedEdge(zaldaNia.Algorithms.Edge edge) {
			return embedding.Sj52(edge);
		}
		
		/// <summary> Sets the type of a node.</summary>
		protected virtual void SetNodeType(rAp6 node, int type) {
			if (extendedEmbedding == null) {
				GetNodeInfo(node).SetNodeType(type);
				return ;
			}
			
			extendedEmbedding.a(node, type);
		}
		
		/// <summary> Returns the type of a node.</summary>
		protected virtual int GetNodeType(rAp6 node) {
			if (extendedEmbedding == null) {
				return GetNodeInfo(node).GetNodeType();
			}
			return extendedEmbedding.c(node);
		}
		
		/// <summary> Takes the node types from the embedding, if it provides them.</summary>
		public virtual void AssignNodeTypes() {
			if (!(embedding is XV3n)) {
				return ;
			}
			XV3n extended = (XV3n) embedding;
			gqJh nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				if (extended.BjeZ(node)) {
					SetRegularNode(node);
				}
				if (extended.d(node)) {
					SetDummyNode(node);
				}
				if (extended.Vjew(node)) {
					SetBendNode(node);
				}
				nodes.fj57();
			}
		}
		
		/// <summary> Checks if a node has type 1.</summary>
		public virtual bool IsDummyNode(rAp6 node) {
			return GetNodeType(node) == 1;
		}
		
		/// <summary> Sets the type of a node to 1.</summary>
		public virtual void SetDummyNode(rAp6 node) {
			SetNodeType(node, 1);
		}
		
		/// <summary> Checks if a node has type 0.</summary>
		public virtual bool IsRegularNode(rAp6 node) {
			return GetNodeType(node) == 0;
		}
		
		/// <summary> Sets the type of a node to 0.</summary>
		public virtual void SetRegularNode(rAp6 node) {
			SetNodeType(node, 0);
		}
		
		/// <summary> Counts the nodes of type 1.</summary>
		public virtual int CountDummyNodes() {
			int count = 0;
			gqJh nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				if (IsDummyNode(nodes.qjnJ)) {
					count++;
				}
				nodes.fj57();
			}
			return count;
		}
		
		/// <summary> Sets the type of a node to 2 (bend node).</summary>
		public virtual void SetBendNode(rAp6 node) {
			SetNodeType(node, 2);
		}
		
		/// <summary> Checks if a node has type 2 (bend node).</summary>
		public virtual bool IsBendNode(rAp6 node) {
			return GetNodeType(node) == 2;
		}
		
		/// <summary> Checks if a node is a bend node or has type 1.</summary>
		public virtual bool IsBendOrDummyNode(rAp6 node) {
			return IsBendNode(node) || IsDummyNode(node);
		}
		
		/// <summary> Sets the angle of an edge.</summary>
		public virtual void SetAngle(zaldaNia.Algorithms.Edge edge, int angle) {
			GetEdgeInfo(edge).SetAngle(angle);
		}
		
		public virtual void SetAngle(zaldaNia.Algorithms.Edge edge, double angle) {
			GetEdgeInfo(edge).SetAngle(gqw7.a(System.Math.Floor(angle + Epsilon)));
		}
		
		/// <summary> Returns the angle for a given edge</summary>
		public virtual int GetAngle(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).GetAngle();
		}
		
		/// <summary> Returns the shape for a given edge</summary>
		public virtual string GetShape(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).GetShape();
		}
		
		/// <summary> Sets the shape of an edge</summary>
		public virtual void SetShape(zaldaNia.Algorithms.Edge edge, string shape) {
			GetEdgeInfo(edge).SetShape(shape);
		}
		
		public virtual void SetShape(zaldaNia.Algorithms.Edge edge, char shape) {
			char[] characters = new char[]{shape};
			GetEdgeInfo(edge).SetShape(new System.String(characters));
		}
		
		/// <summary> Sets the shape of an edge to a single side</summary>
		public virtual void SetShape(zaldaNia.Algorithms.Edge edge, VVeD side) {
			GetEdgeInfo(edge).SetShape(side.ToString());
		}
		
		/// <summary> Sets the shape of the reverse edge to the reversed shape of
		/// the given edge.</summary>
		public virtual void SetReverseShape(zaldaNia.Algorithms.Edge edge) {
			zaldaNia.Algorithms.Edge reverse = GetReverseEdge(edge);
			string shape = GetShape(edge);
			if (shape == null) {
				SetShape(reverse, (string) null);
				return ;
			}
			
			SetShape(reverse, ReverseShape(shape));
		}
		
		public static string ReverseShape(string shape) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			int i = shape.Length - 1;
			while (true) {
				if (i < 0) {
					break;
				}
				VVeD side = VVeD.a(shape[i]);
				side = side.c();
				builder.Append(side.ToString());
				i--;
			}

			return builder.ToString();
		}



		/// <summary> Computes the shapes of all edges face by face, starting with a
		/// given edge and side.
		/// </summary>
		/// <param name="turnSequences">for each edge a string of turns ('&lt;' and '&gt;')
		/// </param>
		/// <param name="startEdge"> the first edge
		/// </param>
		/// <param name="startSide"> the side of the first edge
		/// </param>
		public virtual void ComputeShapes(XqXT turnSequences, zaldaNia.Algorithms.Edge startEdge, VVeD startSide) {
			VVY4 face;
			bool[] done = new bool[GetFaceCount()];
			zaldaNia.Algorithms.Edge[] entryEdges = new zaldaNia.Algorithms.Edge[GetFaceCount()];
			BVuo faceMap = GetFaceMap();
			int index = 0;
			FVuA allFaces = GetFaces();
			while (allFaces.vj5N()) {
				VVY4 current = allFaces.eu();
				faceMap.Uj5t(current, index);
				entryEdges[index] = null;
				done[index] = false;
				index++;
				allFaces.fj57();
			}
			
			FVuA faces = GetFaces();
			zaldaNia.Algorithms.Edge first = GetReverseEdge(startEdge);
			VVY4 startFace = GetFace(first);
			SetShape(GetReverseEdge(first), startSide.ToString());
			entryEdges[faceMap.GetInt(startFace)] = first;
			int finished = 0;
			face = startFace;
			while (finished < GetFaceCount()) {
				while (done[faceMap.GetInt(face)] || entryEdges[faceMap.GetInt(face)] == null) {
					faces.fj57();
					if (!faces.vj5N()) {
						faces = GetFaces();
					}
					face = faces.eu();
				}
				
				zaldaNia.Algorithms.Edge edge = entryEdges[faceMap.GetInt(face)];
				VVeD lastSide = VVeD.a(GetShape(GetReverseEdge(edge))[0]);
				lastSide = lastSide.c();
				fqJR cursor = face.b();
				while (cursor.SjnK != edge) {
					cursor.fj57();
				}
				first = edge;
				do {
					cursor.qjnW();
					edge = cursor.SjnK;
					VVeD side = lastSide;
					side = side.c();
					side = side.b(GetAngle(edge));
					string turns = (string) turnSequences.Get(edge);
					string shape;
					if (turns.Length <= 0) {
						shape = side.ToString();
					} else {
						System.Text.StringBuilder builder = new System.Text.StringBuilder(side.ToString());
						for (int i = 0; i < turns.Length; i++) {
							if (turns[i] == '<') {
								side = side.b();
							}
							if (turns[i] == '>') {
								side = side.a();
							}
							builder.Append(side.ToString());
						}
						shape = builder.ToString();
					}
					SetShape(edge, shape);
					entryEdges[faceMap.GetInt(GetFace(GetReverseEdge(edge)))] = GetReverseEdge(edge);
					lastSide = VVeD.a(shape[shape.Length - 1]);
				}
				while (edge != first);
				
				done[faceMap.GetInt(face)] = true;
				finished++;
			}
			
			SetFaceMap(faceMap);
		}
		
		/// <summary> Counts, for each of the four sides of a node, the edges whose
		/// shape starts at that side.
		/// </summary>
		/// <param name="node"> the node
		/// </param>
		/// <returns> the number of edges per side
		/// </returns>
		public virtual int[] GetSideCounts(rAp6 node) {
			int[] counts = new int[4];
			fqJR cursor = node.BApE(null);
			while (true) {
				if (!cursor.vj5N()) {
					break;
				}
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				VVeD side = VVeD.a(GetShape(edge)[0]);
				counts[side.f()]++;
				cursor.fj57();
			}

			return counts;
		}
		
		/// <summary> Computes for each of the four sides of a node three counters
		/// derived from the incident edges, their angles and the given bend counts.
		/// </summary>
		/// <param name="node">the node.
		/// </param>
		/// <param name="bendCounts">the bend counts of the edges, may be <code>null</code>
		/// </param>
		/// <returns> an array with three counters per side
		/// </returns>
		public virtual int[][] GetSideData(rAp6 node, jVb7 bendCounts) {
			int[][] result = new int[][]{new int[3], new int[3], new int[3], new int[3]};
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				zaldaNia.Algorithms.Edge original;
				if (embedding.Sj52(edge)) {
					original = embedding.n(edge);
				} else {
					original = edge;
				}
				int count = 0;
				if (bendCounts != null) {
					count = bendCounts.a(original);
				}
				VVeD side = VVeD.a(GetShape(edge)[0]);
				if (IsRegularNode(edge.Target) || IsDummyNode(edge.Target)) {
					result[side.f()][1]++;
					if (count > 0) {
						int half = gqw7.a(System.Math.Ceiling(count * 0.5));
						result[side.f()][0] += half;
						result[side.f()][2] += half;
					}
				} else if (GetAngle(GetReverseEdge(edge)) == 1) {
					result[side.f()][0] += 1 + count;
				} else if (GetAngle(GetReverseEdge(edge)) == 3) {
					result[side.f()][2] += 1 + count;
				}
				cursor.fj57();
			}
			return result;
		}
		
		/// <summary> Computes the counters per side of a node without bend counts.
		/// </summary>
		public virtual int[][] GetSideData(rAp6 node) {
			return GetSideData(node, (jVb7) null);
		}
		
		/// <summary> Returns the first direction of the shape of an edge.
		/// </summary>
		public virtual int GetFirstDirection(zaldaNia.Algorithms.Edge edge) {
			return VVeD.a(GetShape(edge)[0]).f();
		}
		
		public virtual VVeD GetFirstSide(zaldaNia.Algorithms.Edge edge) {
			return (VVeD.a(GetShape(edge)[0]));
		}
		
		public virtual int GetMark(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).GetMark();
		}
		
		public virtual bool HasMark(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).GetMark() != int.MinValue;
		}
		
		public virtual void SetMark(zaldaNia.Algorithms.Edge edge, int mark) {
			GetEdgeInfo(edge).SetMark(mark);
		}
		
		public virtual double GetWeight(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).GetWeight();
		}
		
		public virtual void SetWeight(zaldaNia.Algorithms.Edge edge, double weight) {
			GetEdgeInfo(edge).SetWeight(weight);
		}
		
		public virtual void SetFirstValue(zaldaNia.Algorithms.Edge edge, int value) {
			GetEdgeInfo(edge).firstValue = value;
		}
		
		public virtual void SetSecondValue(zaldaNia.Algorithms.Edge edge, int value) {
			GetEdgeInfo(edge).secondValue = value;
		}
		
		public virtual int GetSecondValue(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).secondValue;
		}
		
		public virtual void SetThirdValue(zaldaNia.Algorithms.Edge edge, int value) {
			GetEdgeInfo(edge).thirdValue = value;
		}
		
		public virtual int GetThirdValue(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).thirdValue;
		}
		
		public virtual void SetFourthValue(zaldaNia.Algorithms.Edge edge, int value) {
			GetEdgeInfo(edge).fourthValue = value;
		}
		
		public virtual int GetFirstValue(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).firstValue;
		}
		
		public virtual int GetFourthValue(zaldaNia.Algorithms.Edge edge) {
			return GetEdgeInfo(edge).fourthValue;
		}
		
		public virtual void AddItem(uVez item) {
			items.Add(item);
		}
		
		public virtual WVYw GetItems() {
			return items.Cursor();
		}
		
		/// <summary> Splits an edge with a simple shape into several parts that keep
		/// the shape of the edge.
		/// </summary>
		/// <param name="edge"> edge.
		/// </param>
		/// <param name="count"> number of nodes to insert.
		/// </param>
		public virtual Phhn SplitSimpleEdge(zaldaNia.Algorithms.Edge edge, int count) {
			XV3n extended = (XV3n) GetEmbedding();
			if (GetShape(edge).Length != 1) {
				throw new System.Exception("Shape not simple: " + GetShape(edge));
			}
			
			VVeD side = GetFirstSide(edge);
			VVeD oppositeSide = side.c();
			int sourceAngle = GetAngle(edge);
			int targetAngle = GetAngle(GetReverseEdge(edge));
			Phhn result = extended.a(edge, count);
			fqJR cursor = result.thhs();
			while (cursor.vj5N()) {
				zaldaNia.Algorithms.Edge part = cursor.SjnK;
				SetShape(part, side);
				SetShape(GetReverseEdge(part), oppositeSide);
				if (part.Target == edge.Target) {
					SetAngle(GetReverseEdge(part), targetAngle);
				} else {
					SetAngle(GetReverseEdge(part), 2);
				}
				if (part.Source == edge.Source) {
					SetAngle(part, sourceAngle);
				} else {
					SetAngle(part, 2);
				}
				if (part.Target != edge.Target) {
					SetRegularNode(part.Target);
				}
				cursor.fj57();
			}
			return result;
		}
		
		/// <summary> Splits an edge at each bend of its shape by inserting bend nodes.
		/// </summary>
		/// <param name="edge">edge which will be split.
		/// </param>
		/// <returns> the parts of the edge, or <code>null</code> if the shape has no bend
		/// </returns>
		public virtual Phhn SplitEdgeAtBends(zaldaNia.Algorithms.Edge edge) {
			if (embedding.Sj52(edge)) {
				throw new System.ArgumentException("Edge: " + edge + " is inserted !");
			}
			
			string shape = GetShape(edge);
			if (shape.Length == 1) {
				return null;
			}
			
			zaldaNia.Algorithms.Edge reverse = GetReverseEdge(edge);
			string reverseShape = GetShape(reverse);
			XV3n extended = (XV3n) GetEmbedding();
			Phhn result = extended.a(edge, shape.Length - 1);
			int i = 0;
			fqJR cursor = result.thhs();
			while (cursor.vj5N()) {
				zaldaNia.Algorithms.Edge part = cursor.SjnK;
				zaldaNia.Algorithms.Edge partReverse = GetReverseEdge(part);
				rAp6 target = part.Target;
				if (i != 0) {
					int previous = VVeD.a(shape[i - 1]).f();
					int current = VVeD.a(shape[i]).f();
					SetAngle(part, VVeD.a(previous - current).f());
				} else {
					SetAngle(part, GetAngle(edge));
				}
				if (i != shape.Length - 1) {
					int next = VVeD.a(reverseShape[reverseShape.Length - i - 2]).f();
					int currentReverse = VVeD.a(reverseShape[reverseShape.Length - i - 1]).f();
					SetAngle(partReverse, VVeD.a(next - currentReverse).f());
					SetBendNode(target);
					extended.f(target);
				} else {
					SetAngle(partReverse, GetAngle(reverse));
				}
				if (shape[i] != '+') {
					SetShape(part, shape[i]);
				}
				if (reverseShape[reverseShape.Length - i - 1] != '+') {
					SetShape(partReverse, reverseShape[reverseShape.Length - i - 1]);
				}
				i++;
				cursor.fj57();
			}
			return result;
		}
		
		/// <summary> Removes bend nodes whose two edges leave in opposite directions.
		/// </summary>
		/// <param name="listener"> is notified about each merged edge. Can be <code>null</code>.
		/// </param>
		public virtual void Remove180DegreeBends(BV6y listener) {
			zaldaNia.Algorithms.Graph graph = GetGraph();
			XV3n extended = (XV3n) GetEmbedding();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				if (IsBendNode(node)) {
					fqJR incident = node.BApE(null);
					zaldaNia.Algorithms.Edge first = incident.SjnK;
					incident.fj57();
					zaldaNia.Algorithms.Edge second = incident.SjnK;
					if (GetFirstSide(first).c().b(GetFirstSide(second))) {
						zaldaNia.Algorithms.Edge firstReverse = extended.n(first);
						zaldaNia.Algorithms.Edge secondReverse = extended.n(second);
						string shape = GetShape(firstReverse);
						shape += gqw7.a(GetShape(second), 1);
						double firstAngle = GetAngle(firstReverse);
						double secondAngle = GetAngle(secondReverse);
						bool firstOnOuterFace = extended.cjdR(first) == extended.l();
						bool firstReverseOnOuterFace = extended.cjdR(firstReverse) == extended.l();
						zaldaNia.Algorithms.Edge merged = extended.j(node);
						zaldaNia.Algorithms.Edge mergedReverse = extended.n(merged);
						if (listener != null) {
							listener.a(node, merged, mergedReverse, first, second);
						}
						if (merged.Source == firstReverse.Source && merged.Target == second.Target) {
							SetShape(merged, shape);
							SetReverseShape(merged);
							SetAngle(merged, firstAngle);
							SetAngle(mergedReverse, secondAngle);
							if (firstReverseOnOuterFace) {
								extended.d(extended.cjdR(merged));
							}
							if (firstOnOuterFace) {
								extended.d(extended.cjdR(mergedReverse));
							}
							if (graph is LqyC) {
								LqyC layoutGraph = (LqyC) graph;
								fhpl sourcePoint = layoutGraph.ajbS(firstReverse);
								fhpl targetPoint = layoutGraph.wjaN(second);
								layoutGraph.Ija7(merged, sourcePoint);
								layoutGraph.djak(merged, targetPoint);
								layoutGraph.hjaE(merged, mhpm.dhpi);
								layoutGraph.Ija7(mergedReverse, targetPoint);
								layoutGraph.djak(mergedReverse, sourcePoint);
								layoutGraph.hjaE(mergedReverse, mhpm.dhpi);
							}
						} else if (merged.Source == secondReverse.Source && merged.Target == first.Target) {
							SetShape(mergedReverse, shape);
							SetReverseShape(mergedReverse);
							SetAngle(merged, secondAngle);
							SetAngle(mergedReverse, firstAngle);
							if (firstOnOuterFace) {
								extended.d(extended.cjdR(merged));
							}
							if (firstReverseOnOuterFace) {
								extended.d(extended.cjdR(mergedReverse));
							}
							if (graph is LqyC) {
								LqyC layoutGraph = (LqyC) graph;
								fhpl sourcePoint = layoutGraph.ajbS(secondReverse);
								fhpl targetPoint = layoutGraph.wjaN(first);
								layoutGraph.Ija7(merged, sourcePoint);
								layoutGraph.djak(merged, targetPoint);
								layoutGraph.hjaE(merged, mhpm.dhpi);
								layoutGraph.Ija7(mergedReverse, targetPoint);
								layoutGraph.djak(mergedReverse, sourcePoint);
								layoutGraph.hjaE(mergedReverse, mhpm.dhpi);
							}
						} else {
							throw new System.Exception("Error in remove 180 degree bends");
						}
					}
				}
				nodes.fj57();
			}
			extended.n();
		}
		
		/// <summary> Removes all bend nodes and stores them as bend points of the
		/// merged edges.</summary>
		public virtual void RemoveBendNodes() {
			LqyC graph = (LqyC) GetGraph();
			XV3n extended = (XV3n) GetEmbedding();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				if (IsBendNode(node)) {
					fqJR incident = node.BApE(null);
					zaldaNia.Algorithms.Edge first = incident.SjnK;
					incident.fj57();
					zaldaNia.Algorithms.Edge second = incident.SjnK;
					zaldaNia.Algorithms.Edge firstReverse = extended.n(first);
					zaldaNia.Algorithms.Edge secondReverse = extended.n(second);
					fhpl sourcePoint = graph.ajbS(firstReverse);
					fhpl targetPoint = graph.wjaN(second);
					fhpl bendPoint = graph.JjK9(node);
					qqOh points = graph.tja0(firstReverse);
					points.Add(bendPoint);
					points.sqOo(graph.tja0(second));
					zaldaNia.Algorithms.Edge merged = extended.j(node);
					zaldaNia.Algorithms.Edge mergedReverse = extended.n(merged);
					if (merged.Source == firstReverse.Source && merged.Target == second.Target) {
						graph.Ija7(merged, sourcePoint);
						graph.djak(merged, targetPoint);
						graph.hjaE(merged, points);
						VlAI.SlVk(graph, mergedReverse, merged);
					} else if (merged.Source == secondReverse.Source && merged.Target == first.Target) {
						graph.Ija7(mergedReverse, sourcePoint);
						graph.djak(mergedReverse, targetPoint);
						graph.hjaE(mergedReverse, points);
						VlAI.SlVk(graph, merged, mergedReverse);
					} else {
						throw new System.Exception("Error in remove bend");
					}
				}
				nodes.fj57();
			}
			extended.n();
		}
		
		/// <summary> Checks shapes, angles, angle sums, the outer face and the order
		/// of the shapes around each node, and throws an exception on the first
		/// inconsistency.
		/// </summary>
		public virtual void CheckConsistency() {
			fqJR edges = GetGraph().Cjbp();
			while (edges.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (GetShape(edge) == null) {
					throw new System.Exception("Null shape !");
				}
				if (GetShape(edge).Length == 0) {
					throw new System.Exception("Empty shape !");
				}
				if (GetAngle(edge) < 0 || GetAngle(edge) > 4) {
					throw new System.Exception("Angle out of bounds !");
				}
				edges.fj57();
			}
			
			edges = GetGraph().Cjbp();
			while (edges.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				string shape = GetShape(edge);
				if (!ReverseShape(shape).Equals(GetShape(GetReverseEdge(edge)))) {
					throw new System.Exception("Shapes are not compatible for " + edge + " !");
				}
				edges.fj57();
			}
			
			gqJh nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				int angleSum = 0;
				if (node.XApW() == 0) {
					angleSum = 4;
				}
				fqJR incident = node.BApE(null);
				while (incident.vj5N()) {
					angleSum += GetAngle(incident.SjnK);
					incident.fj57();
				}

				if (angleSum != 4) {
					throw new System.Exception("Node [" + node + "] has anglesum != 4 (" + angleSum.ToString() + ") !");
				}
				nodes.fj57();
			}
			
			nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				fqJR incident = nodes.qjnJ.BApE(null);
				while (incident.vj5N()) {
					zaldaNia.Algorithms.Edge edge = incident.SjnK;
					zaldaNia.Algorithms.Edge next = embedding.p(edge);
					int direction = GetFirstDirection(edge);
					int nextDirection = GetFirstDirection(next);
					int angle = GetAngle(next);
					int shapeAngle = (nextDirection - direction) % 4;
					if (shapeAngle < 0) {
						shapeAngle += 4;
					}
					if (shapeAngle != angle % 4) {
						throw new System.Exception("Angle <-> shape inconsistency ( " + edge + "[" + GetShape(edge) + "],  " + next + "[" + GetShape(next) + "], angle field " + angle.ToString() + ", shape: " + shapeAngle.ToString() + " ) !");
					}
					incident.fj57();
				}
				nodes.fj57();
			}
			
			if (GetOuterFace() == null) {
				throw new System.Exception("No outer face defined !");
			}
			VVY4 outerFace = GetOuterFace();
			bool found = false;
			FVuA faces = GetFaces();
			while (faces.vj5N()) {
				if (outerFace == faces.eu()) {
					found = true;
				}
				faces.fj57();
			}
			
			if (!found) {
				throw new System.Exception("Non existing face set to outer face : " + outerFace);
			}
			
			nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				if (node.XApW() >= 3) {
					fqJR incident = node.BApE(null);
					zaldaNia.Algorithms.Edge first = incident.SjnK;
					zaldaNia.Algorithms.Edge stop = null;
					incident.qjnW();
					zaldaNia.Algorithms.Edge current = incident.SjnK;
					int previousDirection = GetFirstDirection(current);
					System.Collections.Generic.ISet<object> allowedSides = null;
					while (current != stop) {
						if (current == first && stop == null) {
							break;
						}

						bool check = false;
						int direction = GetFirstDirection(current);
						if (direction != previousDirection) {
							allowedSides = GetAllowedSides(direction);
							if (stop == null) {
								stop = current;
							}
							check = true;
						}
						else if (allowedSides != null) {
							check = true;
						}

						if (check) {
							string shape = GetShape(current);
							string side;
							if (shape.Length == 1 && GetFirstSide(current).ToString().Equals(shape) && IsBendNode(current.Target)) {
								fqJR targetEdges = current.Target.BApE(null);
								while (targetEdges.vj5N()) {
									zaldaNia.Algorithms.Edge targetEdge = targetEdges.SjnK;
									if (targetEdge.Target != node) {
										shape = gqw7.a(GetShape(targetEdge), 0, 1);
										break;
									}
									targetEdges.fj57();
								}
							}
							side = (shape.Length == 1)?shape:gqw7.a(shape, 1, 2);
							if (!(allowedSides.Contains(side))) {
								throw new System.InvalidOperationException("Inconsistent shape: can not draw this shape(node: " + node + ") - (edge: " + current + ")");
							}
							if (direction == 0) {
								if (">".Equals(side)) {
									allowedSides.Remove("<");
									allowedSides.Remove("^");
								}
								else if ("^".Equals(side)) {
									allowedSides.Remove("<");
								}
							}
							else if (direction == 1) {
								if ("_".Equals(side)) {
									allowedSides.Remove(">");
									allowedSides.Remove("^");
								}
								else if (">".Equals(side)) {
									allowedSides.Remove("^");
								}
							}
							else if (direction == 2) {
								if ("<".Equals(side)) {
									allowedSides.Remove(">");
									allowedSides.Remove("_");
								}
								else if ("_".Equals(side)) {
									allowedSides.Remove(">");
								}
							}
							else if (direction == 3) {
								if ("^".Equals(side)) {
									allowedSides.Remove("_");
									allowedSides.Remove("<");
								}
								else if ("<".Equals(side)) {
									allowedSides.Remove("_");
								}
							}
						}
						incident.qjnW();
						current = incident.SjnK;
						previousDirection = direction;
					}
				}
				nodes.fj57();
			}
		}
		
		private static System.Collections.Generic.ISet<object> GetAllowedSides(int direction) {
			oqwb sides = new oqwb();
			if (direction == 0) {
				sides.Add("^");
				sides.Add("<");
				sides.Add(">");
			} else if (direction == 1) {
				sides.Add("^");
				sides.Add(">");
				sides.Add("_");
			} else if (direction == 2) {
				sides.Add("_");
				sides.Add("<");
				sides.Add(">");
			} else if (direction == 3) {
				sides.Add("^");
				sides.Add("_");
				sides.Add("<");
			} else {
				throw new System.InvalidOperationException("Unknown side");
			}
			return sides;
		}
		
		/// <summary> Checks that every edge has a shape with exactly one side.</summary>
		public virtual void CheckSimpleShapes() {
			fqJR edges = GetGraph().Cjbp();
			while (edges.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (GetShape(edge) == null) {
					throw new System.Exception("Null shape !");
				}
				if (GetShape(edge).Length != 1) {
					throw new System.Exception("non-simple shape !");
				}
				edges.fj57();
			}
		}
		
		/// <summary> Checks that all shapes are simple and checks angle sums
		/// (<code>2 * edges + 4</code>) for the outer face and
		/// (<code>2 * edges - 4</code>) for inner ones.
		/// </summary>
		public virtual void CheckFaceAngles() {
			CheckSimpleShapes();
			FVuA faces = GetFaces();
			while (faces.vj5N()) {
				VVY4 face = faces.eu();
				int angleSum = 0;
				int edgeCount = 0;
				fqJR edges = face.b();
				while (edges.vj5N()) {
					angleSum += GetAngle(edges.SjnK);
					edgeCount++;
					edges.fj57();
				}

				if (GetOuterFace() != face && angleSum != 2 * edgeCount - 4) {
					throw new System.Exception("Inner Face ( " + face + " ) has wrong angle sum (" + angleSum.ToString() + " != " + (2 * edgeCount - 4).ToString() + " ) !");
				}
				if (GetOuterFace() == face && angleSum != 2 * edgeCount + 4) {
					throw new System.Exception("Outer Face ( " + face + " ) has wrong angle sum (" + angleSum.ToString() + " != " + (2 * edgeCount + 4).ToString() + " ) !");
				}
				faces.fj57();
			}
		}
		
		/// <summary> Simple convenience method to raise an exception if the graph is not
		/// planar at this instant.
		/// </summary>
		public virtual void CheckPlanarity() {
			if (!IsPlanar()) {
				throw new System.Exception("Graph is not planar !");
			}
		}
		
		/// <summary> Checks the angle that follows the reverse of an edge.
		/// </summary>
		/// <param name="edge"> the specified edge
		/// </param>
		/// <returns> true if the angle is 1, false if it is 3
		/// </returns>
		protected virtual bool IsConvexCorner(zaldaNia.Algorithms.Edge edge) {
			zaldaNia.Algorithms.Edge next = embedding.p(embedding.n(edge));
			int angle = GetAngle(next);
			if (angle == 1) {
				return true;
			}
			if (angle == 3) {
				return false;
			}
			throw new System.Exception("Undefined Angle: " + angle.ToString());
		}
		
		/// <summary> Checks whether an edge from a regular node to a bend node forms a
		/// kink together with its predecessor.
		/// </summary>
		/// <param name="edge"> the specified edge
		/// </param>
		protected virtual bool IsKink(zaldaNia.Algorithms.Edge edge) {
			zaldaNia.Algorithms.Edge previous = embedding.q(edge);
			if (!IsRegularNode(edge.Source)) {
				return false;
			}
			if (!IsBendNode(edge.Target)) {
				return false;
			}
			if (!IsBendNode(previous.Target)) {
				return false;
			}
			if (GetAngle(edge) != 0) {
				return false;
			}
			if (!IsConvexCorner(previous)) {
				return false;
			}
			return !IsConvexCorner(edge);
		}
		
		/// <summary> Computes for each edge a flag whether it is a Kandinsky edge.
		/// </summary>
		/// <returns> the flags, indexed by edge index
		/// </returns>
		public virtual bool[] GetKandinskyEdges() {
			bool[] result = new bool[GetGraph().E];
			gqJh nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				if (IsRegularNode(node)) {
					fqJR incident = node.BApE(null);
					while (incident.vj5N()) {
						zaldaNia.Algorithms.Edge edge = incident.SjnK;
						if (IsBendNode(edge.Target)) {
							zaldaNia.Algorithms.Edge next = embedding.p(edge);
							zaldaNia.Algorithms.Edge previous = embedding.q(edge);
							if (GetAngle(next) == 0) {
								if (IsBendNode(next.Target)) {
									if (IsConvexCorner(next) && IsConvexCorner(edge)) {
										result[edge.nAyb()] = true;
									}
								} else {
									result[edge.nAyb()] = true;
								}
							}
							if (GetAngle(edge) == 0) {
								if (IsBendNode(previous.Target)) {
									if (!IsConvexCorner(previous) && !IsConvexCorner(edge)) {
										result[edge.nAyb()] = true;
									}
								} else {
									result[edge.nAyb()] = true;
								}
							}
						}
						incident.fj57();
					}
				}
				nodes.fj57();
			}
			
			FVuA faces = embedding.Kj26();
			while (faces.vj5N()) {
				VVY4 face = faces.eu();
				zaldaNia.Algorithms.Edge start = null;
				fqJR cursor = face.b();
				while (cursor.vj5N()) {
					start = cursor.SjnK;
					bool skip;
					if (IsRegularNode(start.Source)) {
						skip = IsKink(start);
					} else {
						skip = IsRegularNode(start.Target);
					}
					if (!skip) {
						break;
					}
					cursor.fj57();
				}
				if (!cursor.vj5N()) {
					cursor.nj5c();
				} else {
					cursor.qjnW();
				}
				while (cursor.SjnK != start) {
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					zaldaNia.Algorithms.Edge previous = embedding.q(edge);
					if (IsKink(edge)) {
						zaldaNia.Algorithms.Edge opposite = embedding.n(embedding.p(embedding.n(previous)));
						if (!result[opposite.nAyb()]) {
							result[previous.nAyb()] = true;
						} else {
							result[edge.nAyb()] = true;
						}
					}
					cursor.qjnW();
				}
				faces.fj57();
			}
			return result;
		}
		
		/// <summary> Checks that each side of a node has at most one non Kandinsky
		/// edge and that no bend node has more than one Kandinsky edge.
		/// </summary>
		public virtual void ValidateKandinskyEdges() {
			bool[] kandinsky = GetKandinskyEdges();
			Lqf3[] sides = new Lqf3[4];
			for (int i = 0; i < 4; i++) {
				sides[i] = new Lqf3();
			}
			
			gqJh nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				for (int i = 0; i < 4; i++) {
					sides[i].Clear();
				}
				fqJR incident = node.BApE(null);
				zaldaNia.Algorithms.Edge start = null;
				while (incident.vj5N()) {
					if (GetAngle(incident.SjnK) > 0) {
						start = incident.SjnK;
						break;
					}
					incident.fj57();
				}
				zaldaNia.Algorithms.Edge edge = start;
				do {
					edge = embedding.p(edge);
					sides[GetFirstSide(edge).Vjew()].Add(edge);
				}
				while (edge != start);
				
				for (int i = 0; i < 4; i++) {
					int nonKandinsky = 0;
					for (int j = 0; j < sides[i].get_Count(); j++) {
						zaldaNia.Algorithms.Edge sideEdge = (zaldaNia.Algorithms.Edge) sides[i].get_Item(j);
						if (!kandinsky[sideEdge.nAyb()]) {
							if (nonKandinsky > 0) {
								throw new System.Exception("More than one non Kandinsky edge !");
							}
							nonKandinsky++;
						}
					}
				}
				nodes.fj57();
			}
			
			nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				if (IsBendNode(node)) {
					int count = 0;
					fqJR outgoing = node.mApB(null);
					while (outgoing.vj5N()) {
						if (kandinsky[outgoing.SjnK.nAyb()]) {
							count++;
						}
						outgoing.fj57();
					}
					if (count > 1) {
						throw new System.Exception("Bend: " + node + " is assigned to two zero-degree angles !");
					}
				}
				nodes.fj57();
			}
		}
		
		/// <summary> Releases the data stored at the graph and, if this instance
		/// created the embedding, the embedding itself.
		/// </summary>
		public virtual void Release() {
			GetGraph().Fjbv(edgeInfoMap);
			if (extendedEmbedding == null) {
				GetGraph().Djb6(nodeInfoMap);
			}
			if (ownsEmbedding) {
				embedding.Yj5E();
			}
		}
		
		/// <summary> Counts the sides of all shapes beyond the first one and divides
		/// the sum by two. Assumes that each edge has a shape.
		/// </summary>
		/// <returns> the number of bends
		/// </returns>
		public virtual int GetBendCount() {
			int count = 0;
			fqJR edges = GetGraph().Cjbp();
			while (true) {
				if (!edges.vj5N()) {
					break;
				}
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				count += GetShape(edge).Length - 1;
				edges.fj57();
			}

			return count / 2;
		}
		
		public virtual string GetShapesString() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			gqJh nodes = GetGraph().Vjbm();
			while (nodes.vj5N()) {
				fqJR incident = nodes.qjnJ.BApE(null);
				while (incident.vj5N()) {
					zaldaNia.Algorithms.Edge edge = incident.SjnK;
					builder.Append(edge + ": " + GetShape(edge) + "\n");
					incident.fj57();
				}
				nodes.fj57();
			}
			return builder.ToString();
		}
		
		public virtual string GetAnglesString() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			fqJR edges = GetGraph().Cjbp();
			while (edges.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				builder.Append(edge + ": " + GetAngle(edge).ToString() + "\n");
				edges.fj57();
			}

			return builder.ToString();
		}
		
		protected virtual KandinskyGraph.NodeInfo GetNodeInfo(rAp6 node) {
			KandinskyGraph.NodeInfo info = (KandinskyGraph.NodeInfo) nodeInfoMap.Get(node);
			if (info == null) {
				info = CreateNodeInfo();
				nodeInfoMap.Set(node, info);
			}

			return info;
		}
		
		protected virtual KandinskyGraph.NodeInfo CreateNodeInfo() {
			return new KandinskyGraph.NodeInfo();
		}
		
		protected virtual KandinskyGraph.EdgeInfo GetEdgeInfo(zaldaNia.Algorithms.Edge edge) {
			KandinskyGraph.EdgeInfo info = (KandinskyGraph.EdgeInfo) edgeInfoMap.Get(edge);
			if (info == null) {
				info = CreateEdgeInfo();
				edgeInfoMap.Set(edge, info);
			}

			return info;
		}
		
		protected virtual KandinskyGraph.EdgeInfo CreateEdgeInfo() {
			return new KandinskyGraph.EdgeInfo(this);
		}
		
		private static double Epsilon = 0.001;
		
		public class EdgeInfo : XV3n.oV3z {
			public virtual int GetAngle() {
				return angle;
			}
			
			public virtual void SetAngle(int angle) {
				this.angle = angle;
			}
			
			public virtual string GetShape() {
				return shape;
			}
			
			public virtual void SetShape(string shape) {
				this.shape = shape;
			}
			
			public virtual int GetMark() {
				return mark;
			}
			
			public virtual void SetMark(int mark) {
				this.mark = mark;
			}
			
			public virtual double GetWeight() {
				return weight;
			}
			
			public virtual void SetWeight(double weight) {
				this.weight = weight;
			}
			
			private int angle;
			private string shape;
			internal int firstValue;
			internal int fourthValue;
			internal int secondValue;
			internal int thirdValue;
			private int mark = int.MinValue;
			private double weight = 1.0;
			private readonly KandinskyGraph owner;
			internal EdgeInfo(KandinskyGraph owner) {
				this.owner = owner;
			}
		}
		
		public class NodeInfo {
			internal virtual int GetNodeType() {
				return nodeType;
			}
			
			internal virtual void SetNodeType(int nodeType) {
				this.nodeType = nodeType;
			}
			
			private int nodeType;
		}
	}
}
