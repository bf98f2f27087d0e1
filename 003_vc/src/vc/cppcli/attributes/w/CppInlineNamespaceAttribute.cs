#region Using

using System;

#endregion

namespace vc.cppcli.attributes.w
{
    /// <summary>
    /// Only assemblies may carry it; putting it on a type does not compile.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once UnusedType.Global
    // ReSharper disable once UnusedParameter.Local
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string namespaceToInline) { }
    }
}
