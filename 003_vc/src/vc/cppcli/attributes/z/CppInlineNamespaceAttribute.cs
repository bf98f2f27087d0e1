#region Using

using System;

#endregion

namespace vc.cppcli.attributes.z
{
    /// <summary>
    /// Being internal, this copy does not clash with the same-named classes in sibling namespaces.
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
