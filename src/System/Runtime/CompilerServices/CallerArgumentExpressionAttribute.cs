/*
 * Declares the parameter attribute through which the compiler passes the source text of the
 * argument named by ParameterName.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
    internal sealed class CallerArgumentExpressionAttribute : Attribute
    {
        private readonly string _parameterName;

        public string ParameterName => _parameterName;
    }
}
