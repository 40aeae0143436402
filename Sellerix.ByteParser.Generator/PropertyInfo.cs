/*
 * Holds one property's symbol together with its optional constructor parameter index, its order
 * and its required flag, all set once by the constructor and read-only afterwards.
 */
using Microsoft.CodeAnalysis;

namespace Sellerix.ByteParser.Generator
{
    public class PropertyInfo
    {
        public IPropertySymbol PropertySymbol { get; }

        public int? CtorParameterIndex { get; }

        public int Order { get; }

        public bool IsRequired { get; }

        public PropertyInfo(
            IPropertySymbol propertySymbol,
            int? ctorParameterIndex,
            int order,
            bool isRequired
        )
        {
            PropertySymbol = propertySymbol;
            CtorParameterIndex = ctorParameterIndex;
            Order = order;
            IsRequired = isRequired;
        }
    }
}
