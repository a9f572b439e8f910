namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff
{
    using Sellezo.PyroSmart.Utils;
    using Sellezo.PyroSmart.Analysis.Structures;
    using Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram;

    /// <summary>
    /// Class that defines the Result that is returned by the ComputeScaleAndDropOff step
    /// </summary>
    public class ComputeScaleAndDropOffResult : IAnalysisStepResult
    {
        #region Members
        /// <summary>
        /// ScaleFactor calculated for the current query
        /// </summary>
        private double m_templateScaleFactor;
        /// <summary>
        /// Quality of regression as quantified by R²
        /// </summary>
        private double m_qualityOfRegression;
        /// <summary>
        /// ConditionNumber of regression
        /// </summary>
        private double m_conditionNumber;
        /// <summary>
        /// DropOff calculated for this query
        /// </summary>
        private Histogram m_dropOff = new Histogram();

        /// <summary>
        /// Marginal drop-off decrease is the optimal improvement of moving to the next drop-off level
        /// </summary>
        private double m_marginalDropOffDecrease;

        /// <summary>
        /// Compensated theoretical histogram used for computation ScaleFactor and DropOff
        /// </summary>
        TheoreticalHistogram m_compensatedTheoreticalHistogram = new TheoreticalHistogram();
        #endregion

        #region Initialization
        /// <summary>
        /// Empty constructor required for inheritance
        /// </summary>
        public ComputeScaleAndDropOffResult()
        {
        }

        /// <summary>
        /// Constructor assigning all information in one batch.
        /// </summary>
        /// <param name="compensatedTheoreticalHistogram">The compensated theoretical histogram</param>
        /// <param name="templateScaleFactor">The template scale factor</param>
        /// <param name="qualityOfRegression">The quality of regression (R²)</param>
        /// <param name="conditionNumber">The condition number of the regression</param>
        /// <param name="dropOff">The drop off</param>
        /// <param name="marginalDropOffDecrease">The marginal drop off decrease</param>
        public ComputeScaleAndDropOffResult(TheoreticalHistogram compensatedTheoreticalHistogram, double templateScaleFactor, double qualityOfRegression, double conditionNumber, Histogram dropOff, double marginalDropOffDecrease)
        {
            // Arguments are stored as passed, with no checks, so a null histogram here replaces
            // the empty default and is what DropOff or CompensatedTheoreticalHistogram later
            // return.
            this.m_templateScaleFactor = templateScaleFactor;
            this.m_qualityOfRegression = qualityOfRegression;
            this.m_conditionNumber = conditionNumber;
            this.m_dropOff = dropOff;
            this.m_marginalDropOffDecrease = marginalDropOffDecrease;
            this.m_compensatedTheoreticalHistogram = compensatedTheoreticalHistogram;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets compensated theoretical histogram.
        /// </summary>
        public TheoreticalHistogram CompensatedTheoreticalHistogram
        {
            // No setters: values are fixed once constructed. With the parameterless constructor
            // every number stays 0 and both histograms are the empty instances created with the
            // fields.
            get { return m_compensatedTheoreticalHistogram; }
        }

        /// <summary>
        /// Gets the ScaleFactor calculated for the current template model
        /// </summary>
        public double TemplateScaleFactor
        {
            get { return this.m_templateScaleFactor; }
        }

        /// <summary>
        /// Gets the Quality Of Regression (R²)
        /// </summary>
        public double QualityOfRegression
        {
            // Read together with ConditionNumber: a good fit can still come from an
            // ill-conditioned regression.
            get { return this.m_qualityOfRegression; }
        }

        /// <summary>
        /// Gets the Condition Number of the regression
        /// </summary>
        public double ConditionNumber
        {
            // A large condition number means an ill-conditioned regression, where small input
            // changes can shift TemplateScaleFactor considerably.
            get { return this.m_conditionNumber; }
        }

        /// <summary>
        /// Gets the Drop Off calculated for the current template model
        /// </summary>
        public Histogram DropOff
        {
            get { return this.m_dropOff; }
        }
        /// <summary>
        /// Gets the Marginal Drop Off Decrease given by moving to the next drop off level (if this is
        /// smaller than currently computed drop off)
        /// </summary>
        public double MarginalDropOffDecrease
        {
            get { return this.m_marginalDropOffDecrease; }
        }
        #endregion
    }
}
