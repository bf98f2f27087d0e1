#region Using

using System;

#endregion

namespace vc.cppcli.attributes.l
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once UnusedType.Global
    // ReSharper disable once UnusedParameter.Local
    internal class CppInlineNamespaceAttribute : Attribute
    {
        /// <summary>
        /// The argument is not kept; the name lives only in the attribute's metadata.
        /// </summary>
        public CppInlineNamespaceAttribute(string namespaceToInline) { }
    }
}
