// Stand-in for RoslynPad's Roslyn host (the package is not served). It only keeps the assemblies,
// imports and references that the editor is set up with; the plain editor of the stand-in
// RoslynPad.Editor.Windows offers no completion or diagnostics that would use them.
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;

namespace RoslynPad.Roslyn
{
    public class RoslynHostReferences
    {
        public static RoslynHostReferences NamespaceDefault { get; } = new RoslynHostReferences(new[] { "System", "System.Linq" }, new Assembly[0]);

        public IReadOnlyList<string> Imports { get; }
        public IReadOnlyList<Assembly> Assemblies { get; }

        private RoslynHostReferences(IEnumerable<string> imports, IEnumerable<Assembly> assemblies)
        {
            Imports = imports.ToList();
            Assemblies = assemblies.ToList();
        }

        public RoslynHostReferences With(IEnumerable<MetadataReference>? references = null, IEnumerable<string>? imports = null, IEnumerable<Assembly>? assemblyReferences = null)
        {
            return new RoslynHostReferences(Imports.Concat(imports ?? new string[0]), Assemblies.Concat(assemblyReferences ?? new Assembly[0]));
        }
    }

    public class RoslynHost
    {
        public IReadOnlyList<Assembly> AdditionalAssemblies { get; }
        public RoslynHostReferences References { get; }

        public RoslynHost(IEnumerable<Assembly>? additionalAssemblies = null, RoslynHostReferences? references = null, ImmutableArray<string>? disabledDiagnostics = null, ImmutableArray<string>? analyzerConfigFiles = null)
        {
            AdditionalAssemblies = (additionalAssemblies ?? new Assembly[0]).ToList();
            References = references ?? RoslynHostReferences.NamespaceDefault;
        }
    }
}
