namespace qAP9 {
  public class GAIK {
    /** A default instance. */
    [NotNull]
    public static readonly GAIK UAIC;

    [NotNull]
    public static readonly GAIK nAIr;

    [NotNull]
    public static readonly GAIK lAIt;

    [NotNull]
    public static readonly GAIK FAIL;

    static GAIK() {
      UAIC = new GAIK();
      nAIr = new GAIK();
      nAIr.pjdu(6d);
      nAIr.HjdO(0.5);
      nAIr.RjdL(3d);
      lAIt = new GAIK();
      lAIt.HjdO(5d);
      lAIt.RjdL(10d);
      FAIL = new GAIK();
      FAIL.pjdu(1d);
      FAIL.Vjdj(100d);
    }

    private double lendDistance = 2d;
    private double boundingBoxFactor = 3d;
    private double initialTemperature = 4.5;
    private double minimumDistance = 1d;
    private double minimumDistanceFactor = 7d;
    private double currentMinimumDistance = 50d;
    private double viewDiameter = 3000d;
    private double swapLookups = 60d;
    private double fieldOfViewRadius = 13d;
    private double nonConnectednessPenalty = 13d;
    private double distributionPenalty = 13d;
    private double nodeOverlapFactor = 10d;
    private double linkOverlapFactor = 10d;
    private double linkRestrictionFactor = 5d;
    private double attractionFactor = 6d;
    private double linkLengthFactor = 12d;
    private double barycenterFactor = 10d;
    private double inputLifetimeFactor = 14d;
    private double boundaryFactor = 7d;
    private double maxPlacementTries = 10000d;
    private double stagnationDetector = 25d;
    private double temperatureDecreaseFactor = 9d;

    protected internal GAIK() {
    }

    virtual public double OjdC() {
      return initialTemperature;
    }

    virtual public void tjdr(double value) {
      initialTemperature = (value < 0d) ? (4.5) : value;
    }

    virtual public double YjdP() {
      return lendDistance;
    }

    virtual public void Vjdj(double value) {
      lendDistance = (value < 0d) ? (2d) : value;
    }

    virtual public double FjdY() {
      return boundingBoxFactor;
    }

    virtual public void pjdu(double value) {
      boundingBoxFactor = (value < 0d) ? (3d) : value;
    }

    virtual public double Ejd3() {
      return minimumDistance;
    }

    virtual public void HjdO(double value) {
      minimumDistance = (value < 0d) ? (1d) : value;
    }

    virtual public double ijdt() {
      return minimumDistanceFactor;
    }

    virtual public void RjdL(double value) {
      minimumDistanceFactor = (value < 0d) ? (7d) : value;
    }

    virtual public double ijdn() {
      return currentMinimumDistance;
    }

    virtual public void Rjds(double value) {
      currentMinimumDistance = (value < 0d) ? (50d) : value;
    }

    virtual public double Yjd1() {
      return viewDiameter;
    }

    virtual public void fjdm(double value) {
      viewDiameter = (value < 0d) ? (3000d) : value;
    }

    virtual public double Hjd4() {
      return fieldOfViewRadius;
    }

    virtual public void KjdQ(double value) {
      fieldOfViewRadius = (value < 0d) ? (13d) : value;
    }

    virtual public double sjdp() {
      return swapLookups;
    }

    virtual public void Sjd9(double value) {
      swapLookups = (value < 0d) ? (60d) : value;
    }

    virtual public double ljdU() {
      return nonConnectednessPenalty;
    }

    virtual public void JjdF(double value) {
      nonConnectednessPenalty = (value < 0d) ? (13d) : value;
    }

    virtual public double yjdT() {
      return distributionPenalty;
    }

    virtual public void Fjd0(double value) {
      distributionPenalty = (value < 0d) ? (13d) : value;
    }

    virtual public double bjd6() {
      return nodeOverlapFactor;
    }

    virtual public void cjdv(double value) {
      nodeOverlapFactor = (value < 0d) ? (10d) : value;
    }

    virtual public double ujdB() {
      return linkOverlapFactor;
    }

    virtual public void PjdE(double value) {
      linkOverlapFactor = (value < 0d) ? (10d) : value;
    }

    virtual public double pjde() {
      return linkRestrictionFactor;
    }

    virtual public void Ujd2(double value) {
      linkRestrictionFactor = (value < 0d) ? (5d) : value;
    }

    virtual public double Ijdb() {
      return attractionFactor;
    }

    virtual public void cjdi(double value) {
      attractionFactor = (value < 0d) ? (6d) : value;
    }

    virtual public double AjdM() {
      return linkLengthFactor;
    }

    virtual public void vjdN(double value) {
      linkLengthFactor = (value < 0d) ? (12d) : value;
    }

    virtual public double Ejd7() {
      return barycenterFactor;
    }

    virtual public void ojdk(double value) {
      barycenterFactor = (value < 0d) ? (10d) : value;
    }

    virtual public double ejdc() {
      return inputLifetimeFactor;
    }

    virtual public void bjdd(double value) {
      inputLifetimeFactor = (value < 0d) ? (14d) : value;
    }

    virtual public double ojdx() {
      return boundaryFactor;
    }

    virtual public void Xjdg(double value) {
      boundaryFactor = (value < 0d) ? (7d) : value;
    }

    virtual public double Rjd5() {
      return maxPlacementTries;
    }

    virtual public void xjdo(double value) {
      maxPlacementTries = (value < 0d) ? (10000d) : value;
    }

    virtual public double MjdW() {
      return stagnationDetector;
    }

    virtual public void ejdX(double value) {
      stagnationDetector = (value < 0d) ? (25d) : value;
    }

    virtual public double XjdJ() {
      return temperatureDecreaseFactor;
    }

    virtual public void fjdK(double value) {
      temperatureDecreaseFactor = (value < 0d) ? (9d) : value;
    }

    /**
    * Create a mutable clone of this instance.
    */
    [NotNull]
    virtual public GAIK YjbH() {
      GAIK optionBuilder = djda();
      a(this, optionBuilder);
      return optionBuilder;
    }

    internal static void a(GAIK source, GAIK target) {
      target.boundingBoxFactor = source.FjdY();
      target.minimumDistance = source.Ejd3();
      target.viewDiameter = source.Yjd1();
      target.swapLookups = source.sjdp();
      target.nonConnectednessPenalty = source.ljdU();
      target.distributionPenalty = source.yjdT();
      target.nodeOverlapFactor = source.bjd6();
      target.linkOverlapFactor = source.ujdB();
      target.linkRestrictionFactor = source.pjde();
      target.attractionFactor = source.Ijdb();
      target.linkLengthFactor = source.AjdM();
      target.barycenterFactor = source.Ejd7();
      target.inputLifetimeFactor = source.ejdc();
      target.boundaryFactor = source.ojdx();
      target.maxPlacementTries = source.Rjd5();
      target.stagnationDetector = source.MjdW();
      target.temperatureDecreaseFactor = source.XjdJ();
      target.initialTemperature = source.OjdC();
      target.minimumDistanceFactor = source.ijdt();
      target.currentMinimumDistance = source.ijdn();
      target.lendDistance = source.YjdP();
      target.fieldOfViewRadius = source.Hjd4();
    }

    [NotNull]
    protected virtual GAIK djda() {
      return new GAIK();
    }
  }
}
