using System;
using System.Linq;
using Microsoft.CodeAnalysis;

namespace Sellerix.ByteParser.Generator
{
    public class DTOTypeInfo
    {
        public INamedTypeSymbol TypeSymbol { get; }

        /// <summary>
        /// The type's own public instance properties with a getter, indexers aside, in declaration
        /// order.
        /// </summary>
        public PropertyInfo[] Properties { get; }

        /// <summary>
        /// Empty when the value is built through an object initializer; else entry j is the index
        /// of the property passed as constructor parameter j.
        /// </summary>
        public int[] ConctructorToProperties { get; }

        public DTOTypeInfo(INamedTypeSymbol typeSymbol)
        {
            TypeSymbol = typeSymbol;
            var properties = typeSymbol.GetMembers()
                .OfType<IPropertySymbol>()
                .Where(p => p.DeclaredAccessibility == Accessibility.Public && !p.IsStatic && !p.IsIndexer && p.GetMethod != null)
                .ToArray();
            var constructors = typeSymbol.InstanceConstructors
                .Where(c => c.DeclaredAccessibility == Accessibility.Public)
                .ToArray();

            ConctructorToProperties = Array.Empty<int>();
            if (!(constructors.Any(c => c.Parameters.Length == 0) && properties.All(p => p.SetMethod != null)))
            {
                ConctructorToProperties = constructors
                    .Select(c => c.Parameters
                        .Select(a => Array.FindIndex(properties, p => string.Equals(p.Name, a.Name, StringComparison.OrdinalIgnoreCase)))
                        .ToArray())
                    .Where(mapping => !mapping.Contains(-1))
                    .OrderByDescending(mapping => mapping.Length)
                    .FirstOrDefault() ?? ConctructorToProperties;
            }

            Properties = properties
                .Select((p, i) =>
                {
                    int parameterIndex = Array.IndexOf(ConctructorToProperties, i);
                    return new PropertyInfo(p, parameterIndex < 0 ? (int?)null : parameterIndex, i, p.IsRequired);
                })
                .ToArray();
        }
    }
}
