#region Using

using System;

#endregion

namespace vc.cppcli.attributes.f
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once UnusedType.Global
    // ReSharper disable once UnusedParameter.Local
    internal class CppInlineNamespaceAttribute : Attribute
    {
        /// <summary>
        /// Nothing is stored, so readers must take the name from the constructor arguments.
        /// </summary>
        public CppInlineNamespaceAttribute(string namespaceToInline) { }
    }
}
