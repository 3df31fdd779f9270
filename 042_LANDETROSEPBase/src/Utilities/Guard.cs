namespace LANDETRO.SEP.Base.Utilities
{
    /// <summary>
    /// A set of guard helpers.
    /// </summary>
    using System;

    public static class Guard
    {
        /// <summary>
        /// Asserts that the parameter is not null.
        /// </summary>
        /// <typeparam name="T">The type of the parameter.</typeparam>
        /// <param name="parameter">The parameter.</param>
        /// <param name="parameterName">The parameter name.</param>
        /// <exception cref="ArgumentNullException">Thrown when parameter is null.</exception>
        public static void NotNull<T>(T parameter, string parameterName)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
