using System;
using System.Linq;
using Microsoft.CodeAnalysis;

namespace Sellerix.ByteParser.Generator
{
    /// <summary>
    /// Writes the file of one data type; alias is the name of the class it generates.
    /// </summary>
    public abstract class IBaseDTODataTypeGenerator
    {
        private readonly string alias;

        protected IBaseDTODataTypeGenerator(string alias)
        {
            this.alias = alias;
        }

        public string Generate(DTOTypeInfo typeInfo)
        {
            var typeSymbol = typeInfo.TypeSymbol;
            // Entry i names the serializer of property i. Every subclass indexes both arrays with
            // the same i.
            var datatypesNames = typeInfo.Properties.Select(p => GetDataTypeName(p.PropertySymbol.Type)).ToArray();
            var fileWriter = new FileWriter();
            // Only annotations are enabled, so property types written with ? compile without
            // turning on nullable warnings in the emitted file.
            fileWriter.WriteLine("#nullable enable annotations");
            fileWriter.WriteLine("using System;");
            fileWriter.WriteLine("using System.IO;");
            fileWriter.WriteLine("using Sellerix.ByteParser;");
            bool hasNamespace = !typeSymbol.ContainingNamespace.IsGlobalNamespace;
            if (hasNamespace)
                fileWriter.BeginMethod($"namespace {typeSymbol.ContainingNamespace.ToDisplayString()}");
            var interfaces = string.Concat(GetImplementadInterfaces().Select(i => ", " + i));
            fileWriter.BeginMethod($"public class {alias} : DataType<{typeSymbol.Name}>{interfaces}");
            // Instance is the member that GetDataTypeName refers to from other generated code.
            fileWriter.WriteLine($"public static readonly {alias} Instance = new {alias}();");
            // Members appear in the file in this order; the last three write nothing unless a
            // subclass overrides them.
            WriteWriteDataMethod(typeInfo, fileWriter, datatypesNames);
            WriteReadMethod(typeInfo, fileWriter, datatypesNames);
            WriteToViewString(typeInfo, fileWriter, datatypesNames);
            WriteCustomParse(typeInfo, fileWriter, datatypesNames);
            WriteAdditionalMembers(typeInfo, fileWriter, datatypesNames);
            fileWriter.EndMethod();
            if (hasNamespace)
                fileWriter.EndMethod();
            return fileWriter.ToString();
        }

        /// <summary>
        /// A built-in type has its field in DataTypes, an enum the shared EnumDataType, and any
        /// other type the generated data type of its own, which must be requested too.
        /// </summary>
        internal static string GetDataTypeName(ITypeSymbol type)
        {
            // This SpecialType range runs from bool through string: char, the integer types,
            // decimal, float and double fall between. The metadata name is used, so int maps to
            // DataTypes.Int32.
            if (type.SpecialType >= SpecialType.System_Boolean && type.SpecialType <= SpecialType.System_String)
                return $"DataTypes.{type.Name}";
            if (type.TypeKind == TypeKind.Enum)
                return $"EnumDataType<{type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)}>.Instance";
            // The name must match the alias DataTypesGenerator builds, the type name plus
            // DataType, inside the type's namespace.
            return $"{type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)}DataType.Instance";
        }

        protected virtual string[] GetImplementadInterfaces()
        {
            return Array.Empty<string>();
        }

        protected abstract void WriteWriteDataMethod(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames);

        protected abstract void WriteReadMethod(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames);

        protected virtual void WriteToViewString(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
        }

        protected virtual void WriteCustomParse(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
        }

        protected virtual void WriteAdditionalMembers(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
        }
    }
}
