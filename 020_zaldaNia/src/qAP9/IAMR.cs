namespace qAP9
{
  public interface IAMR
  {
    [Nhpn]
    object sjEN([Ohps] object dataHolder);

    int FjE7([Ohps] object dataHolder);

    double yjEk([Ohps] object dataHolder);

    bool VjEc([Ohps] object dataHolder);
  }
}
