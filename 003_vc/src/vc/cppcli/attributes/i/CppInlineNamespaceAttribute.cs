#region Using

using System;

#endregion

namespace vc.cppcli.attributes.i
{
    /// <summary>
    /// AllowMultiple lets one assembly carry one attribute for each namespace it inlines.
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
