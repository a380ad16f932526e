/*
 * Declares the nullable-analysis attribute stating that the listed members are non-null when the
 * marked method or property returns ReturnValue.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    internal sealed class MemberNotNullWhenAttribute : Attribute
    {
        private readonly bool _returnValue;

        private readonly string[] _members;

        public bool ReturnValue => _returnValue;

        public string[] Members => _members;
    }
}
