/*
 * Collects syntax nodes during a Roslyn syntax walk, keeping state that is read after the walk
 * ends. It records every compilation unit and every method declared with no parameters and no
 * block body. It also groups top-level type declarations under the name of the namespace that
 * directly encloses them.
 */
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Sellerix.ByteParser.Generator
{
    internal class SyntaxReceiver : ISyntaxReceiver
    {
        public List<CompilationUnitSyntax> CompilationUnit { get; } = new List<CompilationUnitSyntax>();

        public List<MethodDeclarationSyntax> Methods { get; } = new List<MethodDeclarationSyntax>();

        public Dictionary<string, List<BaseTypeDeclarationSyntax>> TypesInNamespaces { get; } = new Dictionary<string, List<BaseTypeDeclarationSyntax>>();

        public void OnVisitSyntaxNode(SyntaxNode syntaxNode)
        {
            if (syntaxNode is CompilationUnitSyntax compilation)
            {
                CompilationUnit.Add(compilation);
            }

            if (syntaxNode is MethodDeclarationSyntax methodDeclaration)
            {
                if (methodDeclaration.ParameterList is ParameterListSyntax parameterList)
                {
                    // Body is null both for declarations ending in a semicolon and for
                    // expression-bodied methods, so both kinds are collected.
                    if (parameterList.Parameters.Count == 0 && methodDeclaration.Body == null)
                    {
                        Methods.Add(methodDeclaration);
                    }
                }
            }

            if (syntaxNode is BaseTypeDeclarationSyntax baseType)
            {
                // Only types declared directly inside a block or file-scoped namespace are grouped;
                // nested types and those in the global namespace are skipped.
                if (syntaxNode.Parent is BaseNamespaceDeclarationSyntax ns)
                {
                    // Trivia is stripped so that spacing or comments do not change the key; for
                    // namespace A { namespace B { class C {} } }, C is stored under "B" rather
                    // than "A.B".
                    string namespaceName = ns.Name.WithoutTrivia().ToFullString();
                    // Declarations of the same namespace from several files merge into one list
                    // under one key.
                    if (TypesInNamespaces.TryGetValue(namespaceName, out var types))
                    {
                        types.Add(baseType);
                    }
                    else
                    {
                        TypesInNamespaces[namespaceName] = new List<BaseTypeDeclarationSyntax> { baseType };
                    }
                }

            }

        }
    }
}
