using System.Collections.Generic;
using System.Reflection.Emit;
using HarmonyLib;

namespace MimicFinalAscentPatch.Patchers;

// Final Ascent's RPCA_Fall shakes the camera, and Mimic's No_Mimic_Fall_Shake no longer gets in there.
[HarmonyPatch(typeof(Character), nameof(Character.RPCA_Fall))]
public class MimicFallShakeFinalAscent
{
    /// <summary>
    /// Every other instruction passes through unchanged, so RPCA_Fall still records fallSeconds;
    /// only the AddPerlinShake call is removed.
    /// </summary>
    private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
    {
        var addPerlinShake = AccessTools.Method(typeof(GamefeelHandler), nameof(GamefeelHandler.AddPerlinShake));
        foreach (var instruction in instructions)
        {
            if (!instruction.Calls(addPerlinShake))
            {
                yield return instruction;
                continue;
            }
            // Drop the handler and its arguments instead of shaking the camera
            for (var i = 0; i <= addPerlinShake.GetParameters().Length; i++)
            {
                // One pop per parameter plus one for the instance, so AddPerlinShake's three
                // parameters give four pops.
                yield return new CodeInstruction(OpCodes.Pop);
            }
        }
    }
}
