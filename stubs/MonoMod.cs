// Stand-in for MonoMod's IL hooks, on Harmony's transpilers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using HarmonyLib;
using MonoMod.Cil;

namespace MonoMod.Cil
{
    /// <summary>
    /// Only Before exists; MonoMod also has AfterLabel and After.
    /// </summary>
    public enum MoveType { Before }

    public class ILContext
    {
        public delegate void Manipulator(ILContext il);
        public readonly List<CodeInstruction> Instrs;
        public ILContext(List<CodeInstruction> instrs) => Instrs = instrs;
    }

    public class ILCursor
    {
        readonly List<CodeInstruction> instrs;
        readonly List<Label> labels = new();
        public int Index;
        public ILCursor(ILContext context) => instrs = context.Instrs;

        /// <summary>
        /// Takes one predicate, where MonoMod accepts several matched on consecutive instructions.
        /// </summary>
        public bool TryGotoNext(MoveType moveType, Func<CodeInstruction, bool> predicate)
        {
            int found = instrs.FindIndex(Index, instr => predicate(instr));
            if (found >= 0) Index = found;
            return found >= 0;
        }

        public void MoveAfterLabels()
        {
            labels.AddRange(instrs[Index].labels);
            instrs[Index].labels.Clear();
        }

        public void Remove()
        {
            var removed = instrs[Index];
            instrs.RemoveAt(Index);
            if (Index < instrs.Count) instrs[Index].labels.AddRange(removed.labels);
        }

        public void Emit(Mono.Cecil.Cil.OpCode opcode) => Emit(new CodeInstruction((OpCode)typeof(OpCodes).GetField(opcode.Code.ToString()).GetValue(null)));

        public void EmitDelegate<T>(T cb) where T : Delegate => Emit(CodeInstruction.CallClosure(cb));

        void Emit(CodeInstruction instr)
        {
            instr.labels.AddRange(labels);
            labels.Clear();
            instrs.Insert(Index++, instr);
        }
    }

    public static class ILPatternMatchingExt
    {
        public static bool MatchCallOrCallvirt<T>(this CodeInstruction instr, string name) => instr.Calls(AccessTools.Method(typeof(T), name));
    }
}

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        static readonly Dictionary<MethodBase, Delegate> manipulators = new();

        public static void Modify(MethodBase method, Delegate callback)
        {
            // Keeps one manipulator per method and drops any earlier one, whereas MonoMod applies
            // every IL hook added to a method.
            manipulators[method] = callback;
            new Harmony(callback.Method.Name).Patch(method, transpiler: new HarmonyMethod(typeof(HookEndpointManager), nameof(Transpiler)));
        }

        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, MethodBase original)
        {
            var il = new ILContext(instructions.ToList());
            manipulators[original].DynamicInvoke(il);
            return il.Instrs;
        }
    }
}
