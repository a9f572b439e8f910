namespace Sellezo.PyroSmart.Utils
{
    /// <summary>
    /// Severity of an analysis warning.
    /// </summary>
    public enum WarningSeverity
    {
        Information,
        Warning
    }
}
