namespace Sellezo.PyroSmart.Utils
{
    /// <summary>
    /// What an analysis warning concerns.
    /// </summary>
    public enum WarningType
    {
        Source,
        Pyro,
        Prediction
    }
}
