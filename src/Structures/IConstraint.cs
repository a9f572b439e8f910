namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A constraint that an item must fulfil.
    /// </summary>
    public interface IConstraint<T>
    {
        /// <summary>
        /// Validates the item.
        /// </summary>
        /// <param name="item">The item to validate.</param>
        /// <param name="result">The warning or error, null when the item fulfils the constraint.</param>
        /// <returns>True when the item fulfils the constraint.</returns>
        bool Validate(T item, out ConstraintResult result);
    }
}
