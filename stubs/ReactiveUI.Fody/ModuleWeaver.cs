// Stand-in for the ReactiveUI.Fody weaver (the package is not served). Fody runs it on each build of
// a project that imports ReactiveUI.Fody.props: every auto-property marked [Reactive] gets a setter
// that stores the value through ReactiveUI's RaiseAndSetIfChanged, so bindings and WhenAnyValue see
// the change.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;

public class ModuleWeaver : BaseModuleWeaver
{
    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "ReactiveUI";
    }

    public override void Execute()
    {
        var raiseAndSet = FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions")
            .Methods.Single(m => m.Name == "RaiseAndSetIfChanged");
        foreach (var type in ModuleDefinition.GetTypes())
        {
            foreach (var property in type.Properties.Where(IsReactive))
            {
                var field = type.Fields.SingleOrDefault(f => f.Name == $"<{property.Name}>k__BackingField");
                if (field == null || property.SetMethod == null)
                {
                    WriteError($"[Reactive] needs an auto-property with a setter: {type.FullName}.{property.Name}");
                    continue;
                }
                var call = new GenericInstanceMethod(ModuleDefinition.ImportReference(raiseAndSet));
                call.GenericArguments.Add(type);
                call.GenericArguments.Add(property.PropertyType);

                var il = property.SetMethod.Body.Instructions;
                il.Clear();
                il.Add(Instruction.Create(OpCodes.Ldarg_0));
                il.Add(Instruction.Create(OpCodes.Ldarg_0));
                il.Add(Instruction.Create(OpCodes.Ldflda, field));
                il.Add(Instruction.Create(OpCodes.Ldarg_1));
                il.Add(Instruction.Create(OpCodes.Ldstr, property.Name));
                il.Add(Instruction.Create(OpCodes.Call, call));
                il.Add(Instruction.Create(OpCodes.Pop));
                il.Add(Instruction.Create(OpCodes.Ret));
            }
        }
    }

    static bool IsReactive(PropertyDefinition property) =>
        property.CustomAttributes.Any(a => a.AttributeType.FullName == "ReactiveUI.Fody.Helpers.ReactiveAttribute");
}
