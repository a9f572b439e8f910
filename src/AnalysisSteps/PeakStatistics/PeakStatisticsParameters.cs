namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PeakStatistics
{
  /// <summary>
  /// Settings for the peak statistics step: which run and well are analysed and how A peaks are
  /// adjusted.
  /// </summary>
  public class PeakStatisticsParameters : IAnalysisStepParameters
  {
    private string m_runName = string.Empty;
    private int m_wellNr;
    private double m_aPeakAdjustmentFactor;

    /// <summary>
    /// Values are stored unchecked; passing null replaces the empty run name default.
    /// </summary>
    public PeakStatisticsParameters(string runName, int wellNr, double aPeakAdjustmentFactor)
    {
      m_runName = runName;
      m_wellNr = wellNr;
      m_aPeakAdjustmentFactor = aPeakAdjustmentFactor;
    }

    #region Properties

    /// <summary>
    /// The name of the sequencing run
    /// </summary>
    public string RunName
    {
      get { return m_runName; }
      set { m_runName = value; }
    }


    /// <summary>
    /// The well number
    /// </summary>
    public int WellNr
    {
      get { return m_wellNr; }
      set { m_wellNr = value; }
    }


    /// <summary>
    /// Adjustment factor for "A" peaks
    /// </summary>
    public double APeakAdjustmentFactor
    {
      get { return m_aPeakAdjustmentFactor; }
      set { m_aPeakAdjustmentFactor = value; }
    }

    #endregion Properties
  }
}
