#region Using

using System;

#endregion

namespace vc.cppcli.attributes.p
{
    /// <summary>
    /// AllowMultiple permits repeats, so several namespaces can be listed for each assembly.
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
