namespace qAP9
{
  public interface DqSw
  {
    [Ohps]
    nhmK HjEM([Ohps] Bhm5 labelSize, [Ohps] RAY7 edgeLayout, [Ohps] eAYX sourceLayout, [Ohps] eAYX targetLayout, [Ohps] object parameter);

    [Ohps]
    qqOh ejEi([Ohps] PAYe labelLayout, [Ohps] RAY7 edgeLayout, [Ohps] eAYX sourceLayout, [Ohps] eAYX targetLayout);

    [Ohps]
    object GjEb([Ohps] nhmK labelBounds, [Ohps] RAY7 edgeLayout, [Ohps] eAYX sourceLayout, [Ohps] eAYX targetLayout);
  }
}
