/*
 * Declares the nullable-analysis attribute stating that the listed members are non-null once the
 * marked method or property returns.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    internal sealed class MemberNotNullAttribute : Attribute
    {
        private readonly string[] _members;

        public string[] Members => _members;
    }
}
