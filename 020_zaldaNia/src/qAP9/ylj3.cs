/*
 * Lays out a tree node's children in two halves and routes the connecting edges orthogonally, as a
 * KAFY subclass built with a Ql1F matrix. Mjbf gives each child a connector by its position, so
 * the first half gets one direction and the rest another. njbw splits the same ordered children
 * into four groups and places and routes each child subtree through its own router, with one
 * shared grid anchor. It merges each child into the node's result and may add a turn segment
 * between groups. FinishNode then routes the node's incoming edge according to the direction the
 * node was placed in. Both splits halve XApW() with integer division, so the second half takes the
 * extra child on odd counts.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using tA9R;

namespace qAP9 {
  /// <summary>
  /// Places the children of a tree node in two halves and routes their edges orthogonally.
  /// </summary>
  public class ylj3 : KAFY {
    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    public ylj3() : base(Ql1F.Default) {
    }

    /// <summary>
    /// Creates new instance of this class.
    /// </summary>
    /// <param name="modificationMatrix">The modification matrix to apply for each subtree.</param>
    public ylj3([NotNull] Ql1F modificationMatrix) : base(modificationMatrix) {
    }

    /// <summary>
    /// Any call throws InvalidOperationException, so no single direction can be picked for a node
    /// here; children get theirs by position in Mjbf.
    /// </summary>
    protected override hl3A bjby(rAp6 node) {
      throw new InvalidOperationException("Should not reach");
    }

    public override void Mjbf([NotNull] rAp6 localRoot, [NotNull] CAMh connectorMap) {
      // Edges with an index below XApW()/2 get bj3A and the rest get qj13; with 5, indices 0 and 1
      // get bj3A and 2 to 4 get qj13.
      int turnPoint = localRoot.XApW() / 2;
      // The graph is held in iAFO only while connectors are computed, and the finally block clears
      // it even if CjiV throws.
      this.iAFO = (LqyC) localRoot.Graph;
      try {
        int count = 0;
        // Walks the outgoing edges in their stored order through GApt and gAyd, so the split
        // follows that order.
        for (Edge edge = localRoot.GApt; edge != null; edge = edge.gAyd) {
          rAp6 child = edge.Target;
          hl3A direction;
          if (count < turnPoint) {
            direction = hl3A.bj3A;
          } else {
            direction = hl3A.qj13;
          }
          connectorMap.SetInt(child, CjiV(direction));
          count++;
        }
      } finally {
        this.iAFO = null;
      }
    }

    [NotNull]
    protected override jl1W njbw([NotNull] rAp6 localRoot, hl3A direction) {
      jl1W result = Tjbz(localRoot);
      // A node whose XApW() is zero has no children to place, so only its own incoming edge is
      // routed.
      if (localRoot.XApW() == 0) {
        FinishNode(localRoot, (sbyte) direction, result);
        return result;
      }
      // These are reference values taken from result: topId at PjSi(), topId2 two BAF3 further on,
      // left and right from PjSM() and KjSN(), and the test ids half a BAF3 either side of hjS2().
      zh1E topId = new zh1E(result.PjSi());
      zh1E topId2 = new zh1E(result.PjSi() + BAF3 + BAF3);
      zh1E leftId = new zh1E(result.PjSM());
      zh1E rightId = new zh1E(result.KjSN());
      zh1E leftTestId = new zh1E(result.hjS2() - BAF3/2.0d);
      zh1E rightTestId = new zh1E(result.hjS2() + BAF3/2.0d);
      Jlly info = NjiA(localRoot);
      // The left reference is shifted by +BAF3 when WjIf or XjI8 holds, and the right one by -BAF3
      // when TjIZ holds.
      if (info.WjIf() || info.XjI8()) {
        leftId.pY68(BAF3);
      }
      if (info.TjIZ()) {
        rightId.pY68(-BAF3);
      }
      // Every child router shares this one anchor provider, placed at hjS2() and one BAF3 past
      // PjSi().
      fhpl defaultAnchor = new fhpl(result.hjS2(), result.PjSi() + BAF3);
      tA9R.rA91 gridAnchorProvider = new tA9R.rA91(defaultAnchor);
      // With 7 children, turnCount is 3, turnCount2 is 4, preRouteDist is 1 and preRouteDist2 is
      // 2. Index 0 goes to leftPre, 1 and 2 to left, 3 and 4 to right, and 5 and 6 to rightPre.
      int turnCount = (localRoot.XApW()/2);
      int turnCount2 = localRoot.XApW() - turnCount;
      int preRouteDist = turnCount/2;
      int preRouteDist2 = turnCount2/2;
      Phhn leftChildren = new Phhn();
      Phhn leftPreChildren = new Phhn();
      Phhn rightChildren = new Phhn();
      Phhn rightPreChildren = new Phhn();
      int count = 0;
      for (fqJR edges = localRoot.BApE(null); edges.vj5N(); edges.fj57()) {
        Edge edge = edges.SjnK;
        if (count < turnCount) {
          if (count < preRouteDist) {
            leftPreChildren.Add(edge);
          } else {
            leftChildren.Add(edge);
          }
        } else {
          if (count >= turnCount + preRouteDist2) {
            rightPreChildren.Add(edge);
          } else {
            rightChildren.Add(edge);
          }
        }
        count++;
      }
      // These hold the last child handled in each loop, which the turn segments below use.
      jl1W leftMostChild = null;
      jl1W rightMostChild = null;
      jl1W leftMostChild2 = null;
      jl1W rightMostChild2 = null;
      // Left-half inner children attach at topId, take their handle from router.c(1), and get
      // label and bounds from leftId using bjSn, pjSa and true in CYvj.
      fqJR lIt = leftChildren.thhs();
      while (lIt.vj5N()) {
        Edge child2 = lIt.SjnK;
        jl1W childRes = SjiH(child2.Target);
        tA9R.pA9U router = njb4(child2, childRes);
        router.c(gridAnchorProvider);
        childRes.kjSt(topId);
        zh1E handleId = router.c(1);
        childRes.HjSQ(handleId);
        zh1E handleLabelId = leftId.YjbH(false, false);
        handleLabelId.CYvj(BAF3, BAF3, true);
        childRes.bjSn(handleLabelId, BAF3);
        childRes.pjSa(leftId);
        router.g(1);
        router.e(0);
        router.b();
        rightMostChild = childRes;
        childRes.ljSd();
        result.ojSx(childRes);
        lIt.fj57();
      }
      // Left-half outer children use rightId, with ujSL, ujS8 and false in CYvj. This is the
      // mirrored form of the previous loop.
      fqJR lIt2 = leftPreChildren.thhs();
      while (lIt2.vj5N()) {
        Edge child3 = lIt2.SjnK;
        jl1W childRes2 = SjiH(child3.Target);
        tA9R.pA9U router2 = njb4(child3, childRes2);
        router2.c(gridAnchorProvider);
        childRes2.kjSt(topId);
        zh1E handleId2 = router2.c(1);
        childRes2.HjSQ(handleId2);
        zh1E handleLabelId2 = rightId.YjbH(false, false);
        handleLabelId2.CYvj(BAF3, BAF3, false);
        childRes2.ujSL(handleLabelId2, BAF3);
        childRes2.ujS8(rightId);
        router2.g(1);
        router2.e(0);
        router2.b();
        leftMostChild = childRes2;
        childRes2.ljSd();
        result.ojSx(childRes2);
        lIt2.fj57();
      }
      // A segment from leftMostChild's PjSM to rightMostChild's KjSN, one BAF3 past topId, is
      // added only when both children exist and the span is positive. For example, values of 10
      // and 40 give a segment from 10 to 40, while 40 and 10 give none.
      if (leftMostChild != null && rightMostChild != null && leftMostChild != rightMostChild) {
        double value = leftMostChild.PjSM();
        double value2 = rightMostChild.KjSN();
        if (value < value2) {
          zh1E turnId = new zh1E(value, value2, topId.BY6y() + BAF3);
          result.qjSw(turnId);
        }
      }
      // Right-half outer children attach at topId2 through XjSs, take their handle from
      // router.b(1), use leftTestId and finish with router.f(1).
      fqJR rIt = rightPreChildren.thhs();
      while (rIt.vj5N()) {
        Edge child4 = rIt.SjnK;
        jl1W childRes3 = SjiH(child4.Target);
        tA9R.pA9U router3 = njb4(child4, childRes3);
        router3.c(gridAnchorProvider);
        childRes3.XjSs(topId2);
        zh1E handleId3 = router3.b(1);
        childRes3.HjSQ(handleId3);
        zh1E handleLabelId3 = leftTestId.YjbH(false, false);
        handleLabelId3.CYvj(BAF3, BAF3, true);
        childRes3.bjSn(handleLabelId3, BAF3);
        childRes3.pjSa(leftTestId);
        router3.f(1);
        router3.e(0);
        router3.b();
        rightMostChild2 = childRes3;
        childRes3.ljSd();
        result.ojSx(childRes3);
        rIt.fj57();
      }
      // Right-half inner children repeat that loop against rightTestId, with ujSL and ujS8.
      fqJR rIt2 = rightChildren.thhs();
      while (rIt2.vj5N()) {
        Edge child5 = rIt2.SjnK;
        jl1W childRes4 = SjiH(child5.Target);
        tA9R.pA9U router4 = njb4(child5, childRes4);
        router4.c(gridAnchorProvider);
        childRes4.XjSs(topId2);
        zh1E handleId4 = router4.b(1);
        childRes4.HjSQ(handleId4);
        zh1E handleLabelId4 = rightTestId.YjbH(false, false);
        handleLabelId4.CYvj(BAF3, BAF3, false);
        childRes4.ujSL(handleLabelId4, BAF3);
        childRes4.ujS8(rightTestId);
        router4.f(1);
        router4.e(0);
        router4.b();
        leftMostChild2 = childRes4;
        childRes4.ljSd();
        result.ojSx(childRes4);
        rIt2.fj57();
      }
      // The second segment joins the last children of the two right loops and is also placed one
      // BAF3 past topId.
      if (rightMostChild2 != null && leftMostChild2 != null && leftMostChild2 != rightMostChild2) {
        double value3 = leftMostChild2.PjSM();
        double value4 = rightMostChild2.KjSN();
        if (value3 < value4) {
          zh1E turnId2 = new zh1E(value3, value4, topId.BY6y() + BAF3);
          result.qjSw(turnId2);
        }
      }
      // This routes the node's incoming edge only after all children are merged into result.
      FinishNode(localRoot, (sbyte) direction, result);
      return result;
    }

    /// <summary>
    /// WjbQ supplies the router for the node's incoming edge, and ljSd is called on result both
    /// before and after the router calls.
    /// </summary>
    private void FinishNode(rAp6 localRoot, sbyte inDirection, jl1W result) {
      tA9R.VA96 routerAPI = WjbQ(localRoot, result);
      result.ljSd();
      // When CApn is null, there is no further routing.
      if (localRoot.CApn == null) {
        return;
      }
      Jlly info = NjiA(localRoot);
      sbyte dir;
      // inDirection 0 to 3 picks the final call, f(1), d(1), g(1) or e(1). BjIn values 2, 4 and 8
      // first add calls on index 0. Any other inDirection makes no router calls.
      switch (inDirection) {
        // This case has no default, so a BjIn value other than 2, 4 or 8 adds nothing before f(1).
        case 0:
          dir = (sbyte) info.BjIn();
          switch (dir) {
            case 2:
              routerAPI.e(0, true);
              routerAPI.b(0, true);
              break;
            case 4:
              routerAPI.b(0, true);
              break;
            case 8:
              routerAPI.c(0, true);
              break;
          }
          routerAPI.f(1);
          break;
        case 1:
          dir = (sbyte) info.BjIn();
          switch (dir) {
            case 2:
              routerAPI.e(0, true);
              routerAPI.b(0, true);
              routerAPI.d(1, true);
              break;
            case 4:
              routerAPI.b(0, true);
              routerAPI.d(1, true);
              break;
            case 8:
              routerAPI.c(0, true);
              routerAPI.d(1, true);
              break;
            default:
              routerAPI.d(1, true);
              break;
          }
          routerAPI.d(1);
          break;
        // This case also adds b(1, true) or c(1, true) after d(1, true), and c(1, true) in the
        // default.
        case 2:
          dir = (sbyte) info.BjIn();
          switch (dir) {
            case 2:
              routerAPI.e(0, true);
              routerAPI.b(0, true);
              routerAPI.d(1, true);
              routerAPI.b(1, true);
              break;
            case 4:
              routerAPI.b(0, true);
              routerAPI.d(1, true);
              routerAPI.b(1, true);
              break;
            case 8:
              routerAPI.c(0, true);
              routerAPI.d(1, true);
              routerAPI.c(1, true);
              break;
            default:
              routerAPI.d(1, true);
              routerAPI.c(1, true);
              break;
          }
          routerAPI.g(1);
          break;
        // The inner calls are the same as in case 1, but the case ends with e(1) instead of d(1).
        case 3:
          dir = (sbyte) info.BjIn();
          switch (dir) {
            case 2:
              routerAPI.e(0, true);
              routerAPI.b(0, true);
              routerAPI.d(1, true);
              break;
            case 4:
              routerAPI.b(0, true);
              routerAPI.d(1, true);
              break;
            case 8:
              routerAPI.c(0, true);
              routerAPI.d(1, true);
              break;
            default:
              routerAPI.d(1, true);
              break;
          }
          routerAPI.e(1);
          break;
      }
      result.ljSd();
    }

    /// <summary>
    /// This implementation does not need a comparer for the outgoing edges.
    /// </summary>
    /// <returns>null</returns>
    [CanBeNull]
    public override IComparer<object> FjiR() {
      return null;
    }
  }
}
