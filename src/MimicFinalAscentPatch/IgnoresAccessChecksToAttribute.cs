namespace System.Runtime.CompilerServices
{
    // This attribute allows access to internal members of a specified assembly
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class IgnoresAccessChecksToAttribute : Attribute
    {
        // Constructor takes the target assembly name as an argument
        public IgnoresAccessChecksToAttribute(string assemblyName)
        {
        }
    }
}
