/*
 * Marks an assembly or module, possibly several times, with one Type that reflection can read
 * back.
 */
using System;

namespace Sellerix.ByteParser.Generator.Attributes
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module, AllowMultiple = true)]
    public class GenerateDataTypeAttribute : Attribute
    {
        public Type Type { get; }

        public GenerateDataTypeAttribute(Type type)
        {
            Type = type;
        }
    }
}
