namespace Sellezo.PyroSmart.Utils
{
    /// <summary>
    /// Stringency level, used as index into the three stringency factors.
    /// </summary>
    public enum StringencyValue
    {
        Low = 0,
        Normal,
        High
    }
}
