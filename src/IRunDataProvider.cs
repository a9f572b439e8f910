namespace Sellezo.PyroSmart.Analysis
{
    /// <summary>
    /// Run data of a well, provided by the caller.
    /// </summary>
    public interface IRunDataProvider
    {
        string DispOrder { get; }
    }
}
