namespace qAP9
{
  public interface IAMR
  {
    [CanBeNull]
    object sjEN([NotNull] object dataHolder);

    int FjE7([NotNull] object dataHolder);

    double yjEk([NotNull] object dataHolder);

    bool VjEc([NotNull] object dataHolder);
  }
}
