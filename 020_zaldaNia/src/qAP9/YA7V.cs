/*
 * Routes the edges of a graph after an optional core layout. The router handles either every edge
 * or, when bA7p is nonzero, only the selected ones. ApplyLayout is the entry point: it fills
 * per-edge and per-node maps through v() and x(), processes a queue of pending edges and may run a
 * port-assignment pass through y(). When tAkK is positive after that, it routes the edges in HAkJ
 * again with a copy of itself or with another router, then releases the temporary maps. Options
 * come from the typed setters or from a(string, object).
 */
namespace qAP9
{
   internal partial class YA7V : nAvr
   {
      /// <summary>
      /// Holds the graph of the current run. It is set in ApplyLayout before v() and x(), and v,
      /// LjN3, y, DA7h and a(double) all read it.
      /// </summary>
      private LqyC PA7m;
      /// <summary>
      /// When this is nonzero, unselected edges are handed to b(edge, graph), and a(LqyC,
      /// IDataProvider) can skip routing altogether. It is also passed to the port pass as tAdH.
      /// </summary>
      private sbyte bA7p;
      /// <summary>
      /// When true, leftover edges are routed again by a copy of this router, and x() passes half
      /// of GA7F to a(double).
      /// </summary>
      private bool eA79;
      /// <summary>
      /// Starts at (0, 0) and is only passed to the port pass settings as nAcS.
      /// </summary>
      private fhpl LA7U;
      private int GA7F;
      private int iA7T;
      private double lA70;
      /// <summary>
      /// GA7F and iA7T both start at 2, and lA70 and kA76 both start at 2.0. The constructor copies
      /// the first of each pair into the second.
      /// </summary>
      private double kA76;
      private zaldaNia.Algorithms.Graph FA7v;
      private Phhn lA7B;
      private rAp6 vA7E;
      private rAp6 rA7e;
      private zaldaNia.Algorithms.Edge YA72;
      private bool fA7b;
      private IDataProvider MA7i;
      /// <summary>
      /// Maps each node to a vANU record with four side collections (dANF, uAN0, AANE, XANv). DA7h
      /// and a(double) read it, and the field is cleared at the end of ApplyLayout.
      /// </summary>
      private IDataProvider pA7M;
      private uhOT.th1A rA7N;
      private rAgZ BA77;
      private NqCc wA7k;
      private NqCc oA7c;
      private XqXT pA7d;
      private NqCc BA7x;
      private bool OA7I;
      private bool qA7f;
      private int LA7w;
      private int tA7Z;
      private int LA7y;
      private int LA7S;
      private int jA74;
      private int iA7Q;
      private int xA7z;
      private nqat nAkH;
      private nqat gAkA;
      private nqat sAkV;
      private nqat hAkq;
      private nqat yAkl;
      private nqat NAkh;
      private nqat OAkR;
      private nqat xAkG;
      private XqXT rAkP;
      private XqXT aAkj;
      private NqCc QAkY;
      private bool uAku;
      private bool uAk3;
      private bool SAkO;
      private int pAk1;
      private bool fAkm;
      private int WAkp;
      private bool vAk9;
      private bool PAkU;
      private bool aAkF;
      private double JAkT;
      private sbyte oAk0;
      private bool EAk6;
      private bool NAkv;
      private bool kAkB;
      private bool OAkE;
      private Phhn PAkb;
      private Bqwq JAki;
      /// <summary>
      /// Raw restriction code from a(Rl6M), always between 0 and 3. Code 1 satisfies only LA7q, 2
      /// satisfies only CA7l, 3 satisfies both, and 0 satisfies neither or n().
      /// </summary>
      private sbyte cAkM;
      private bool zAkN;
      private bool VAk7;
      private bool IAkk;
      private khli uAkc;
      internal object XAkd;
      /// <summary>
      /// nAkx and XAkd are the objects returned by q() and r(). ApplyLayout uses r() as the key for
      /// looking up the edge selection, and both default to ElHJ constants set in the constructor.
      /// </summary>
      internal object nAkx;
      private bool CAkg;
      private bool XAk5;
      private bool UAko;
      /// <summary>
      /// Filled by DA7h: each cell of a qualifying node's sides points back to that node. If two
      /// nodes share a cell, the node visited last wins.
      /// </summary>
      internal System.Collections.Generic.IDictionary<object, object> vAkW;
      private XqXT hAkX;
      private XqXT HAkJ;
      /// <summary>
      /// Reset to 0 at the start of each run. A positive value after the main routing triggers the
      /// second pass over the edges in HAkJ.
      /// </summary>
      private int tAkK;
      private double GAkC;
      private double eAkr;
      private double cAkt;
      private double lAkL;
      private int oAks;
      private bool bAka;
      internal sAN7 rAkD;
      internal NqCc VAk8;
      private NqCc mAkI;
      private NqCc wAkf;
      private uhOT.Yh1Y bAkw;
      private uhOT.th1A oAkZ;
      private uhOT.th1A hAky;
      private uhOT.th1A CAkS;
      private zaldaNia.Algorithms.Edge[] MAk4;
      /// <summary>
      /// Gates both calls to y() in ApplyLayout. It starts true.
      /// </summary>
      private bool qAkQ;
      private bool bAkz;
      private bool SAcH;
      private bool VAcA;

      [System.Runtime.CompilerServices.SpecialName]
      public virtual object q()
      {
         return nAkx;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void a(object value)
      {
         if (value == null)
         {
            throw new System.ArgumentException("null");
         }
         nAkx = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual object r()
      {
         return XAkd;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void b(object value)
      {
         if (value == null)
         {
            throw new System.ArgumentException("null");
         }
         XAkd = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool s()
      {
         return VAk7;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void a(bool value)
      {
         VAk7 = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual Rl6M t()
      {
         return (Rl6M)cAkM;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void a(Rl6M value)
      {
         // The unsigned cast rejects negatives as well. For example, -1 becomes 4294967295, which
         // is above 3, so only codes 0 to 3 are stored.
         sbyte restriction = (sbyte)value;
         if ((uint)restriction <= 3u)
         {
            cAkM = (sbyte)value;
         }
         else
         {
            throw new System.ArgumentException("Not a valid monotonic path restriction: " + ((sbyte)value).ToString());
         }
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool u()
      {
         return zAkN;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void b(bool value)
      {
         zAkN = value;
      }

      private bool LA7q()
      {
         return cAkM == 1 || cAkM == 3;
      }

      private bool CA7l()
      {
         return cAkM == 2 || cAkM == 3;
      }

      private bool n()
      {
         return cAkM != 0;
      }

      /// <summary>
      /// Chains to the other constructor with no core layouter, so ApplyLayout skips the core
      /// layout step.
      /// </summary>
      public YA7V() : this((jAYF)null)
      {
      }

      /// <summary>
      /// These initializers run inside the constructor that takes jAYF, which the parameterless one
      /// chains to, so every instance starts with 1.5 and two true flags.
      /// </summary>
      private double BAkn = 1.5;
      private bool WAcV = true;
      private bool hAcq = true;

      public YA7V(jAYF coreLayouter) : base(null)
      {
         JAki = new Bqwq();
         XAkd = ElHJ.FlHt;
         nAkx = ElHJ.hlHr;
         base.fjMc = coreLayouter;
         CAkg = true;
         IAkk = true;
         UAko = false;
         this.a((nAN2)3);
         NAkv = true;
         bA7p = 0;
         eA79 = false;
         LA7U = new fhpl(0d, 0d);
         GA7F = 2;
         // Both values in each pair start equal. The options chosen here leave the fallback pass
         // disabled for re-routing (eA79 false) and use the second router only when XAk5 is set.
         iA7T = GA7F;
         lA70 = 2d;
         kA76 = lA70;
         uAku = true;
         qAkQ = true;
         vAk9 = true;
         PAkU = true;
         aAkF = true;
         JAkT = 0.5;
         OA7I = false;
         qA7f = false;
         kAkB = true;
         uAk3 = true;
         bAkz = false;
      }

      /// <summary>
      /// The marker under nA71 is added only if it is absent and is removed only by the same call.
      /// A nested call on the same graph, such as the copied router at the fallback step, therefore
      /// skips a(graph) and leaves the marker in place.
      /// </summary>
      public override void ApplyLayout([NotNull] LqyC graph)
      {
         bool markerAdded = false;
         if (graph.ijb7(nA71) == null)
         {
            this.a(graph);
            graph.ujeh(nA71, Jh3E.oh3x((object)true));
            markerAdded = true;
         }
         // The core layouter runs before any routing, so edges are routed against its final node
         // positions.
         jAYF coreLayouter = fjMc;
         if (coreLayouter != null)
         {
            coreLayouter.ApplyLayout(graph);
         }
         // The stage's b() and d() run before routing and e() runs after it, even when routing is
         // skipped.
         zAgr stage = new zAgr(graph, this);
         stage.b();
         stage.d();
         IDataProvider selection = graph.ijb7(r());
         // Routing is skipped only in restricted mode when a selection exists but no edge in it is
         // selected.
         if (this.a(graph, selection))
         {
            uAkc = khli.shl7(graph);
            nAkH = new nqat();
            PA7m = graph;
            PAkb = new Phhn();
            HAkJ = graph.Cjb0();
            tAkK = 0;
            // The state object is always built but only used when s() is true, to capture before
            // routing and apply afterwards.
            YA7V.PAcl state = new YA7V.PAcl(graph);
            if (s())
            {
               state.a();
            }
            QAkY = graph.IjbT();
            // v() must come first because it allocates the per-edge TAMn records and the node and
            // edge maps that x() and c(edge, bool) read. LjN3 frees them again.
            v();
            x();
            rAkP = graph.Cjb0();
            aAkj = graph.Cjb0();
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
               zaldaNia.Algorithms.Edge edge = edges.SjnK;
               if (bA7p != 0 && selection != null && !selection.GetBool(edge))
               {
                  b(edge, graph);
               }
               edges.fj57();
            }
            AA7j();
            // Empties the queue filled during the steps above, passing each edge to c(edge). kqOp
            // reports an empty queue, so the loop ends once nothing is left.
            while (!PAkb.kqOp())
            {
               zaldaNia.Algorithms.Edge pending = PAkb.Ohh8();
               c(pending);
            }
            // These figures are read from FA7v here because FA7v is set to null during cleanup.
            iA7Q = FA7v.qAm8();
            xA7z = FA7v.E;
            // The port pass runs when it is enabled and either occupied ports are ignored (IAkk
            // false) or bAka is false. A second attempt through ac() reruns it.
            if (qAkQ && (!IAkk || !bAka))
            {
               y();
            }
            if (!uAkc.nYq9() && bAka && ab())
            {
               ac();
               if (qAkQ)
               {
                  y();
               }
            }
            if (tAkK > 0)
            {
               if (eA79)
               {
                  // The copy gets no core layouter, so the core layout does not run again, and it
                  // routes only affected edges. The selection key temporarily points at HAkJ and
                  // is then removed, with the previous provider put back if one existed.
                  YA7V subRouter = this.a(this);
                  subRouter.d(false);
                  subRouter.fjMc = null;
                  subRouter.a(zaldaNia.Layout.Router.Scope.RouteAffectedEdges);
                  object selectionKey = r();
                  IDataProvider previousSelection = graph.ijb7(selectionKey);
                  graph.ujeh(selectionKey, HAkJ);
                  subRouter.ApplyLayout(graph);
                  graph.Ijbk(selectionKey);
                  if (previousSelection != null)
                  {
                     graph.ujeh(selectionKey, previousSelection);
                  }
               }
               else if (uAk3)
               {
                  if (XAk5)
                  {
                     // With UseEdgeRouterAsFallback set, a bALm router gets this router's settings
                     // and receives the leftover edges under a temporary key that is removed after
                     // it runs.
                     bALm fallbackRouter = new bALm(null);
                     a(fallbackRouter, this);
                     object fallbackKey = "fallbackRouterEdgesDPKey";
                     graph.ujeh(fallbackKey, HAkJ);
                     fallbackRouter.PjkK = fallbackKey;
                     fallbackRouter.Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges;
                     fallbackRouter.ApplyLayout(graph);
                     graph.Ijbk(fallbackKey);
                  }
                  else
                  {
                     // Otherwise xl03 runs with a Blvx router that reads the leftover edges from
                     // xl03.Ol0O and keeps this router's restriction t().
                     xl03 fallbackLayout = new xl03();
                     graph.ujeh(xl03.Ol0O, HAkJ);
                     Blvx fallbackRouter = new Blvx();
                     fallbackRouter.PjkK = xl03.Ol0O;
                     fallbackRouter.yj7l(t());
                     fallbackLayout.zYH1 = fallbackRouter;
                     fallbackLayout.ApplyLayout(graph);
                     graph.Ijbk(xl03.Ol0O);
                  }
               }
            }
            // Frees the maps created in v() before the run-level maps below are disposed.
            LjN3();
            if (s())
            {
               state.b();
            }
            graph.Fjbv(HAkJ);
            graph.Djb6(QAkY);
            graph.Fjbv(rAkP);
            graph.Fjbv(aAkj);
            // Clearing these fields means the next run rebuilds every structure instead of reusing
            // stale ones.
            FA7v = null;
            lA7B = null;
            pA7M = null;
            MA7i = null;
            rA7N = null;
            BA77 = null;
            wA7k = null;
            oA7c = null;
            pA7d = null;
            BA7x = null;
            nAkH.c();
            // Set by the "Stats" option and written to standard output after routing.
            if (OA7I)
            {
               System.Console.Out.Write(this.a());
            }
         }
         stage.e();
         if (markerAdded)
         {
            graph.Ijbk(nA71);
         }
      }

      private static void a(bALm router, YA7V settings)
      {
         // A grid is attached only when af() is true, using the two spacing values from ag() and
         // ah().
         if (settings.af())
         {
            fhpl spacing = settings.ag();
            router.mjkI = new zaldaNia.Layout.Router.Polyline.Grid(spacing.rhp3, spacing.LhpO, settings.ah());
         }
         router.ijkS(settings.ak());
         router.PjkT.wj7H(settings.ai());
         router.PjkT.yj7l(settings.t());
         router.HjMY(settings.s());
         double cost;
         // The crossing penalty is a switch, not a scale: for example, z() = 0.3 gives 1 and z() =
         // 0 gives 0.
         if (settings.z() > 0d)
         {
            cost = 1d;
         }
         else
         {
            cost = 0d;
         }
         router.PjkT.xj7x.SetEdgeCrossingPenalty(cost);
      }

      /// <summary>
      /// Returns true when there is no restriction or no selection provider. Otherwise it scans the
      /// edges and returns true at the first selected one, so an empty graph in restricted mode
      /// returns false.
      /// </summary>
      private bool a(LqyC graph, IDataProvider selection)
      {
         if (bA7p == 0)
         {
            return true;
         }
         if (selection == null)
         {
            return true;
         }
         fqJR edges = graph.Cjbp();
         while (edges.vj5N())
         {
            if (selection.GetBool(edges.SjnK))
            {
               return true;
            }
            edges.fj57();
         }
         return false;
      }

      private YA7V a(YA7V source)
      {
         // The copy shares the core layouter, but ApplyLayout clears it on the copy before use.
         // The copy's selection key is set last, from r().
         YA7V copy = new YA7V() { fjMc = source.fjMc };
         copy.a(source.s());
         copy.d(source.ak());
         copy.g(source.ao());
         copy.c(source.am());
         copy.e(source.aj());
         copy.b(source.z());
         copy.e(source.aq());
         copy.h(source.ap());
         copy.b(source.u());
         copy.a(gqw7.a(source.ag().rhp3), gqw7.a(source.ag().LhpO));
         copy.d(source.af());
         copy.b(source.ah());
         copy.i(source.ar());
         copy.f(source.al());
         copy.c(source.ai());
         copy.d(source.ak());
         copy.a(source.t());
         copy.c(source.aa());
         copy.a(source.an());
         copy.a(source.ae());
         copy.b(source.r());
         return copy;
      }

      /// <summary>
      /// Called only when the graph has no marker under nA71, so nested runs do not repeat it.
      /// </summary>
      private void a(LqyC graph)
      {
         VlAI.a(graph);
      }

      /// <summary>
      /// Allocates one node map and two edge maps and gives every edge its own TAMn record. hAkX
      /// marks edges that y() hides during the port pass.
      /// </summary>
      internal virtual void v()
      {
         oA7c = PA7m.IjbT();
         pA7d = PA7m.Cjb0();
         hAkX = PA7m.Cjb0();
         fqJR edges = PA7m.Cjbp();
         while (edges.vj5N())
         {
            pA7d.Set(edges.SjnK, new TAMn(edges.SjnK));
            edges.fj57();
         }
      }

      /// Remomes temporary data
      internal virtual void LjN3()
      {
         // Must pair with v() on the same graph, because these maps were created from PA7m in v().
         PA7m.Djb6(oA7c);
         PA7m.Fjbv(pA7d);
         PA7m.Fjbv(hAkX);
      }

      /// <summary>
      /// The build order is b(), aA7Y(), DA7h(), then f(). BA7x is only created when the "AMD"
      /// option is on.
      /// </summary>
      internal virtual void x()
      {
         oAks = 0;
         b();
         aA7Y();
         DA7h();
         if (uAku)
         {
            BA7x = FA7v.IjbT();
         }
         hAkq = new nqat();
         f();
         hAkq.c();
         // pAk1 takes priority. Without SAkO and with eA79 set, the default GA7F of 2 gives
         // a(1.0). With neither flag set, a(double) is not called.
         if (SAkO)
         {
            this.a((double)pAk1);
            return;
         }

         if (eA79)
         {
            this.a(0.5 * GA7F);
         }
      }

      /// <summary>
      /// Walks every node and, for nodes passing e(node) or f(node), marks the cells of the
      /// matching pair of sides via e(qqOh) and records the node for each cell in vAkW.
      /// </summary>
      private void DA7h()
      {
         vAkW = new Bqwq();
         gqJh nodes = PA7m.Vjbm();
         while (nodes.vj5N())
         {
            rAp6 node = nodes.qjnJ;
            vANU sides = (vANU)pA7M.Get(node);
            if (e(node))
            {
               e(sides.dANF);
               e(sides.uAN0);
               WVYw cursor = sides.dANF.Cursor();
               while (cursor.vj5N())
               {
                  vAkW[cursor.sj55] = (object)node;
                  cursor.fj57();
               }
               cursor = sides.uAN0.Cursor();
               while (cursor.vj5N())
               {
                  vAkW[cursor.sj55] = (object)node;
                  cursor.fj57();
               }
            }
            if (f(node))
            {
               e(sides.AANE);
               e(sides.XANv);
               WVYw cursor = sides.AANE.Cursor();
               while (cursor.vj5N())
               {
                  vAkW[cursor.sj55] = (object)node;
                  cursor.fj57();
               }
               cursor = sides.XANv.Cursor();
               while (cursor.vj5N())
               {
                  vAkW[cursor.sj55] = (object)node;
                  cursor.fj57();
               }
            }
            nodes.fj57();
         }
      }

      /// <summary>
      /// Sets TAgd on every cell of the collection, and does nothing if the collection is empty.
      /// </summary>
      private void e(qqOh cells)
      {
         WVYw cursor = cells.Cursor();
         while (cursor.vj5N())
         {
            ((aAgi)cursor.sj55).TAgd = true;
            cursor.fj57();
         }
      }

      /// <summary>
      /// When info.a(atSource) is true, the edge qualifies only if tja0(edge) is empty. A
      /// qualifying edge returns true if info.b(atSource) holds or if any port from
      /// info.c(atSource) has XjIk set. A null port collection gives false.
      /// </summary>
      private bool c(zaldaNia.Algorithms.Edge edge, bool atSource)
      {
         TAMn info = (TAMn)pA7d.Get(edge);
         bool candidate;
         if (info.a(atSource))
         {
            candidate = PA7m.tja0(edge).kqOp();
         }
         else
         {
            candidate = true;
         }
         if (!candidate)
         {
            return false;
         }
         if (info.b(atSource))
         {
            return true;
         }
         System.Collections.Generic.ICollection<object> ports = info.c(atSource);
         if (ports != null)
         {
            if (!mqf8.b<object>(ports))
            {
               IIterator iterator = mqf8.c<object>(ports);
               while (iterator.HasNext())
               {
                  if (((LllN)iterator.Next()).XjIk)
                  {
                     return true;
                  }
               }
            }
         }
         return false;
      }

      /// <summary>
      /// The port pass sees the TAcG and pAcj providers under the Ulh1 keys and runs with the edges
      /// flagged in hAkX hidden. The edges are unhidden and the previous providers restored
      /// afterwards.
      /// </summary>
      internal virtual void y()
      {
         LAc7 settings = new LAc7();
         settings.QAdV = r();
         settings.jAdA = q();
         settings.tAdH = bA7p;
         settings.LAcw = SAcH;
         settings.eAcZ = vAk9;
         settings.wAcy = eA79;
         settings.nAcS = LA7U;
         settings.xAc4 = GA7F;
         settings.QAcQ = iA7T;
         settings.sAcz = lA70;
         IDataProvider sourceProvider = new YA7V.TAcG(this);
         IDataProvider targetProvider = new YA7V.pAcj(this);
         IDataProvider previousSource = PA7m.ijb7(Ulh1.Wlhm);
         IDataProvider previousTarget = PA7m.ijb7(Ulh1.Rlhp);
         PA7m.ujeh(Ulh1.Wlhm, sourceProvider);
         PA7m.ujeh(Ulh1.Rlhp, targetProvider);
         chOO hider = new chOO(PA7m);
         fqJR edges = PA7m.Cjbp();
         while (edges.vj5N())
         {
            if (hAkX.GetBool(edges.SjnK))
            {
               hider.xjbP(edges.SjnK);
            }
            edges.fj57();
         }
         PAN8 portLayout = new PAN8(settings);
         // PAN8 reads the current selection, wrapped by Jh3E.nh3o, under its own key, which is
         // removed right after the layout.
         PA7m.ujeh(PAN8.mANI, Jh3E.nh3o(PA7m.ijb7(r())));
         portLayout.ApplyLayout(PA7m);
         PA7m.Ijbk(PAN8.mANI);
         hider.xY6i();
         PA7m.Ijbk(Ulh1.Wlhm);
         PA7m.Ijbk(Ulh1.Rlhp);
         if (previousSource != null)
         {
            PA7m.ujeh(Ulh1.Wlhm, previousSource);
         }
         if (previousTarget != null)
         {
            PA7m.ujeh(Ulh1.Rlhp, previousTarget);
         }
      }

      /// <summary>
      /// Returns true only if the key matches and the value is a bool. For example, ("Stats", true)
      /// sets OA7I, while ("Stats", "true") changes nothing and returns false.
      /// </summary>
      public virtual bool a(string key, object value)
      {
         bool handled = false;
         // The first ten keys are compared with exact string equality, and the last four through
         // gqw7.b.
         if ("CD".Equals(key))
         {
            if (value is bool)
            {
               PAkU = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("SD".Equals(key))
         {
            if (value is bool)
            {
               aAkF = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("AMD".Equals(key))
         {
            if (value is bool)
            {
               uAku = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("Stats".Equals(key))
         {
            if (value is bool)
            {
               OA7I = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("swStats".Equals(key))
         {
            if (value is bool)
            {
               qA7f = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("addS".Equals(key))
         {
            if (value is bool)
            {
               SAcH = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("smallSPR".Equals(key))
         {
            if (value is bool)
            {
               WAcV = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("lessSPR".Equals(key))
         {
            if (value is bool)
            {
               hAcq = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("TT".Equals(key))
         {
            if (value is bool)
            {
               vAk9 = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if ("routingPreferMiddleOfNode".Equals(key))
         {
            if (value is bool)
            {
               NAkv = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if (gqw7.b("AllowRigModification", key))
         {
            if (value is bool)
            {
               CAkg = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if (gqw7.b("IgnoreUnselectedEdges", key))
         {
            if (value is bool)
            {
               UAko = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if (gqw7.b("ObserveOccupiedPorts", key))
         {
            if (value is bool)
            {
               IAkk = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         else if (gqw7.b("UseEdgeRouterAsFallback", key))
         {
            if (value is bool)
            {
               XAk5 = gqw7.Vqwk((System.IConvertible)value);
               handled = true;
            }
         }
         return handled;
      }

      /// <summary>
      /// For each node where d(node) is false, this builds an NAgQ from the node's layout data and
      /// wA7k. Each of the four sides yields at most one item through d(side), and each non-null
      /// item is passed with the distance to a(node, side, area, distance).
      /// </summary>
      private void a(double distance)
      {
         vANU sides;
         aAgi side;
         NAgQ area;
         gqJh nodes = PA7m.Vjbm();
         while (nodes.vj5N())
         {
            rAp6 node = nodes.qjnJ;
            if (!d(node))
            {
               area = new NAgQ(PA7m.JjK9(node), wA7k);
               sides = (vANU)pA7M.Get(node);
               side = d(sides.dANF);
               if (side != null)
               {
                  this.a(node, side, area, distance);
               }
               side = d(sides.uAN0);
               if (side != null)
               {
                  this.a(node, side, area, distance);
               }
               side = d(sides.XANv);
               if (side != null)
               {
                  this.a(node, side, area, distance);
               }
               side = d(sides.AANE);
               if (side != null)
               {
                  this.a(node, side, area, distance);
               }
            }
            nodes.fj57();
         }
      }

   }
}
