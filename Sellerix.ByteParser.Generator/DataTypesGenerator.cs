using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Sellerix.ByteParser.Generator
{
    /// <summary>
    /// The generator the compiler calls: emits a data type for every type named by
    /// GenerateDataTypeAttribute or injected through InjectDataTypesAttribute, each once.
    /// </summary>
    [Generator]
    public class DataTypesGenerator : ISourceGenerator
    {
        /// <summary>
        /// These names are compared against ToDisplayString output, so they are written without a
        /// global:: prefix.
        /// </summary>
        private const string GenerateDataTypeAttributeName = "Sellerix.ByteParser.Generator.Attributes.GenerateDataTypeAttribute";

        private const string InjectDataTypesAttributeName = "Sellerix.ByteParser.Generator.Attributes.InjectDataTypesAttribute";

        private const string BaseDTOName = "Sellerix.ByteParser.IBaseDTO";

        public void Initialize(GeneratorInitializationContext context)
        {
            context.RegisterForSyntaxNotifications(() => new SyntaxReceiver());
        }

        public void Execute(GeneratorExecutionContext context)
        {
            // Only a SyntaxReceiver created in Initialize carries the collected syntax; without
            // one nothing is generated.
            if (!(context.SyntaxReceiver is SyntaxReceiver receiver))
                return;

            var compilation = context.Compilation;
            var types = new List<INamedTypeSymbol>();
            // The same type may be requested by several attributes or methods, but its data type
            // file must be added once, since AddSource rejects a repeated hint name.
            var seen = new HashSet<INamedTypeSymbol>(SymbolEqualityComparer.Default);
            foreach (var compilationUnit in receiver.CompilationUnit)
            {
                var model = compilation.GetSemanticModel(compilationUnit.SyntaxTree);
                // Only attributes written at compilation-unit level are scanned, and only a typeof
                // first argument names a type.
                foreach (var attribute in compilationUnit.AttributeLists.SelectMany(l => l.Attributes))
                {
                    var constructor = model.GetSymbolInfo(attribute).Symbol;
                    if (constructor?.ContainingType.ToDisplayString() == GenerateDataTypeAttributeName
                        && attribute.ArgumentList?.Arguments.FirstOrDefault()?.Expression is TypeOfExpressionSyntax typeOf
                        && model.GetTypeInfo(typeOf.Type).Type is INamedTypeSymbol type
                        && seen.Add(type))
                        types.Add(type);
                }
            }

            foreach (var method in receiver.Methods)
            {
                var methodSymbol = compilation.GetSemanticModel(method.SyntaxTree).GetDeclaredSymbol(method);
                var attributes = methodSymbol?.GetAttributes()
                    .Where(a => a.AttributeClass?.ToDisplayString() == InjectDataTypesAttributeName)
                    .ToArray();
                // A method without the inject attribute gets no generated body.
                if (attributes == null || attributes.Length == 0)
                    continue;

                var injected = new List<INamedTypeSymbol>();
                // Deduplication is per method, so the emitted array lists each type once, in
                // first-seen order.
                var injectedSeen = new HashSet<INamedTypeSymbol>(SymbolEqualityComparer.Default);
                foreach (var attribute in attributes)
                {
                    var argument = attribute.ConstructorArguments.FirstOrDefault().Value;
                    if (argument is INamedTypeSymbol injectType)
                    {
                        if (injectedSeen.Add(injectType))
                            injected.Add(injectType);
                    }
                    else if (argument is string nameSpace && receiver.TypesInNamespaces.TryGetValue(nameSpace, out var declarations))
                    {
                        foreach (var declaration in declarations)
                        {
                            if (compilation.GetSemanticModel(declaration.SyntaxTree).GetDeclaredSymbol(declaration) is INamedTypeSymbol type
                                && type.AllInterfaces.Any(i => i.ToDisplayString() == BaseDTOName)
                                && injectedSeen.Add(type))
                                injected.Add(type);
                        }
                    }
                }

                // Injected types also join the shared list, so a type injected by several methods
                // still gets one data type file.
                foreach (var type in injected)
                {
                    if (seen.Add(type))
                        types.Add(type);
                }
                context.AddSource($"{methodSymbol.ContainingType.ToDisplayString()}.{methodSymbol.Name}.g.cs", WriteInjectedMethod(method, methodSymbol, injected));
            }

            foreach (var type in types)
            {
                // The class name uses the simple name, but the hint name uses the full name.
                // Same-named types in different namespaces therefore get distinct files.
                var alias = type.Name + "DataType";
                // Value types get the fixed-order layout; reference types get the masked,
                // size-prefixed layout.
                IBaseDTODataTypeGenerator generator = type.IsValueType
                    ? new IBaseDTOValueTypeDataTypeGenerator(alias)
                    : (IBaseDTODataTypeGenerator)new IBaseDTORefDataTypeGenerator(alias);
                context.AddSource($"{type.ToDisplayString()}DataType.g.cs", generator.Generate(new DTOTypeInfo(type)));
            }
        }

        /// <summary>
        /// Writes the implementing part of an injection method, in its containing type's namespace.
        /// </summary>
        private static string WriteInjectedMethod(MethodDeclarationSyntax method, IMethodSymbol methodSymbol, List<INamedTypeSymbol> injected)
        {
            var containingType = methodSymbol.ContainingType;
            var fileWriter = new FileWriter();
            bool hasNamespace = !containingType.ContainingNamespace.IsGlobalNamespace;
            if (hasNamespace)
                fileWriter.BeginMethod($"namespace {containingType.ContainingNamespace.ToDisplayString()}");
            fileWriter.BeginMethod($"partial {(containingType.TypeKind == TypeKind.Struct ? "struct" : "class")} {containingType.Name}");
            // The modifiers are copied from the declaration, so this body completes that
            // declaration as its partial part.
            fileWriter.BeginMethod($"{method.Modifiers} {methodSymbol.ReturnType.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)} {methodSymbol.Name}()");
            var instances = string.Join(", ", injected.Select(IBaseDTODataTypeGenerator.GetDataTypeName));
            fileWriter.WriteLine($"return new global::Sellerix.ByteParser.IDataType[] {{ {instances} }};");
            fileWriter.EndMethod();
            fileWriter.EndMethod();
            if (hasNamespace)
                fileWriter.EndMethod();
            return fileWriter.ToString();
        }
    }
}
