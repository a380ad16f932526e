/*
 * Declares the attribute marking an item that only compilers supporting FeatureName may consume;
 * setting IsOptional lets compilers lacking that feature still use it.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    internal sealed class CompilerFeatureRequiredAttribute : Attribute
    {
        private readonly string _featureName;

        public const string RefStructs = "RefStructs";

        public const string RequiredMembers = "RequiredMembers";

        public string FeatureName => _featureName;

        public bool IsOptional { get; set; }
    }
}
