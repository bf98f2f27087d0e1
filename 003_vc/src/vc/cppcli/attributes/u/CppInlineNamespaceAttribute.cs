#region Using

using System;

#endregion

namespace vc.cppcli.attributes.u
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once UnusedType.Global
    // ReSharper disable once UnusedParameter.Local
    internal class CppInlineNamespaceAttribute : Attribute
    {
        /// <summary>
        /// A null or empty name is accepted, since the constructor checks nothing.
        /// </summary>
        public CppInlineNamespaceAttribute(string namespaceToInline) { }
    }
}
