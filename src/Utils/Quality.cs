namespace Sellezo.PyroSmart.Utils
{
    /// <summary>
    /// Quality verdict of an analysis, ordered from best to worst.
    /// </summary>
    public enum Quality
    {
        NONE = 0,
        WARNING,
        FAIL
    }
}
