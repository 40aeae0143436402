/*
 * Repeatable method attribute that carries either a Type or a namespace string.
 */
using System;

namespace Sellerix.ByteParser.Generator.Attributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class InjectDataTypesAttribute: Attribute
    {
        public Type InjectType { get; }
        
        public string InjectNameSpace { get; }

        /// <summary>
        /// InjectNameSpace stays null with this form.
        /// </summary>
        public InjectDataTypesAttribute(Type injectType)
        {
            InjectType = injectType;
        }

        /// <summary>
        /// InjectType stays null with this form.
        /// </summary>
        public InjectDataTypesAttribute(string nameSpace)
        {
            InjectNameSpace = nameSpace;
        }
    }
}
