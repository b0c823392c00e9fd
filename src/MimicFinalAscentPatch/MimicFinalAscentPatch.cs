/*
 * Runs once when the plugin loads and applies a series of Harmony patches to methods of the game
 * and of the Mimic plugin it depends on, unless an equivalent patch is already there. Each target
 * is checked through a helper that reads Harmony's patch info for one patch kind (prefix, postfix
 * or transpiler) and looks for a patch method whose declaring class has a given simple name. If no
 * such patch is found, the plugin's own class is applied with Harmony.CreateAndPatchAll. After the
 * patching, two Photon network settings are set.
 */
using System;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using Mimic;
using MimicFinalAscentPatch.Patchers;
using Photon.Pun;
using Photon.Voice.Unity;
// ReSharper disable InconsistentNaming

namespace MimicFinalAscentPatch;

/// <summary>
/// The BepInDependency makes BepInEx load the Mimic plugin first, so its patches are already in
/// place when Awake checks for them.
/// </summary>
[BepInPlugin(Id, "MimicFinalAscentPatch", "1.0.0")]
[BepInDependency("com.emokami.mimic")]
public class MimicFinalAscentPatchPlugin : BaseUnityPlugin
{
    public const string Id = "com.github.BrivoZa.MimicFinalAscentPatch";

    /// <summary>
    /// Awake assigns this before DoPatch runs, because every helper below writes to it and would
    /// throw a NullReferenceException if it were still unset.
    /// </summary>
    internal static ManualLogSource Log { get; private set; } = null!;

    /// <summary>
    /// Returns true only when a transpiler on the method comes from a class with the given simple
    /// name. The name is compared without its namespace or assembly, so a class with the same short
    /// name from any plugin counts as a match.
    /// </summary>
    private static bool IsMimicPatchedTranspiler(MethodBase method, string mimicPatchClassName)
    {
        if (method is null)
        {
            Log.LogInfo($"No patches exists. {mimicPatchClassName} was NOT patch.");
            return false;
        }

        // Harmony returns null here when no Harmony instance has ever patched the method.
        var patchInfo = Harmony.GetPatchInfo(method);
        if (patchInfo is null)
        {
            Log.LogInfo($"No patches exists. {mimicPatchClassName} was NOT patch.");
            return false;
        }

        foreach (var patch in patchInfo.Transpilers)
        {
            if (patch.PatchMethod.DeclaringType is not null
                && patch.PatchMethod.DeclaringType.Name == mimicPatchClassName)
            {
                Log.LogInfo($"Has {mimicPatchClassName} patch.");
                return true;
            }
        }
        Log.LogInfo($"Patch {mimicPatchClassName} was NOT found.");
        return false;
    }

    /// <summary>
    /// Works the same way as the transpiler check, but reads the method's prefixes.
    /// </summary>
    private static bool IsMimicPatchedPrefix(MethodBase method, string mimicPatchClassName)
    {
        if (method is null)
        {
            Log.LogInfo($"No patches exists. {mimicPatchClassName} was NOT patch.");
            return false;
        }

        var patchInfo = Harmony.GetPatchInfo(method);
        if (patchInfo is null)
        {
            Log.LogInfo($"No patches exists. {mimicPatchClassName} was NOT patch.");
            return false;
        }

        foreach (var patch in patchInfo.Prefixes)
        {
            if (patch.PatchMethod.DeclaringType is not null
                && patch.PatchMethod.DeclaringType.Name == mimicPatchClassName)
            {
                Log.LogInfo($"Has {mimicPatchClassName} patch.");
                return true;
            }
        }
        Log.LogInfo($"Patch {mimicPatchClassName} was NOT found.");
        return false;
    }

    /// <summary>
    /// Works the same way as the transpiler check, but reads the method's postfixes.
    /// </summary>
    private static bool IsMimicPatchedPostfix(MethodBase method, string mimicPatchClassName)
    {
        if (method is null)
        {
            Log.LogInfo($"No patches exists. {mimicPatchClassName} was NOT patch.");
            return false;
        }

        var patchInfo = Harmony.GetPatchInfo(method);
        if (patchInfo is null)
        {
            Log.LogInfo($"No patches exists. {mimicPatchClassName} was NOT patch.");
            return false;
        }

        foreach (var patch in patchInfo.Postfixes)
        {
            if (patch.PatchMethod.DeclaringType is not null
                && patch.PatchMethod.DeclaringType.Name == mimicPatchClassName)
            {
                Log.LogInfo($"Has {mimicPatchClassName} patch.");
                return true;
            }
        }
        Log.LogInfo($"Patch {mimicPatchClassName} was NOT found.");
        return false;
    }

    /// <summary>
    /// The steps run in order and nothing here catches exceptions. If CheckAndPatchMimic throws
    /// because a method lookup failed, the remaining patches and the Photon settings are never
    /// applied.
    /// </summary>
    private static void DoPatch()
    {


        // Fall Shake
        var charFall = AccessTools.Method(typeof(Character), nameof(Character.RPCA_Fall));
        // This target is checked for a transpiler from the No_Mimic_Fall_Shake class, but the
        // class applied is a different one, MimicFallShakeFinalAscent. If the method lookup
        // returns null, the check logs a message and returns false, so patching is still attempted
        // instead of throwing.
        if (!IsMimicPatchedTranspiler(charFall, nameof(No_Mimic_Fall_Shake)))
        {
            Log.LogInfo($"Patching {nameof(Character.RPCA_Fall)} with {nameof(MimicFallShakeFinalAscent)}");
            Harmony.CreateAndPatchAll(typeof(MimicFallShakeFinalAscent));
        }
        else
        {
            Log.LogWarning($"{nameof(No_Mimic_Fall_Shake)} already applied. Skipping...");
        }

        // Global Hide Names
        CheckAndPatchMimic(AccessTools.Method(typeof(UIPlayerNames), nameof(UIPlayerNames.UpdateName)),
            HarmonyPatchType.Prefix, typeof(Global_Hide_Names_Patch));
        // Zombie Patch
        CheckAndPatchMimic(AccessTools.Method(typeof(MushroomZombie), nameof(MushroomZombie.Awake)),
            HarmonyPatchType.Postfix, typeof(Global_Zombie_Override));
        // Microphone Hook
        CheckAndPatchMimic(AccessTools.Method(typeof(MicWrapper), nameof(MicWrapper.Read)), HarmonyPatchType.Transpiler, typeof(Mic_Hook));
        // No Climb Shake
        CheckAndPatchMimic(AccessTools.Method(typeof(CharacterClimbing), nameof(CharacterClimbing.Update)),
            HarmonyPatchType.Transpiler, typeof(No_Mimic_Climb_Shake));
        // No Landing Shake
        CheckAndPatchMimic(
            AccessTools.Method(typeof(CharacterMovement), nameof(CharacterMovement.RaycastGroundCheck)),
            HarmonyPatchType.Transpiler, typeof(No_Mimic_Landing_Shake));
        // Random Map Start
        CheckAndPatchMimic(AccessTools.Method(typeof(RunManager), nameof(RunManager.StartRun)),
            HarmonyPatchType.Postfix, typeof(Run_Start_Patch));
        // SFX Disguised Zombie Silence
        CheckAndPatchMimic(AccessTools.Method(typeof(MushroomZombie), "RPC_PlaySFX"),
            HarmonyPatchType.Prefix, typeof(Silence_Disguised_Zombie));

        // Voice Overlay
        CheckAndPatchMimic(AccessTools.Method(typeof(CharacterVoiceHandler), nameof(CharacterVoiceHandler.Start)),
            HarmonyPatchType.Postfix, typeof(Voice_Injection_Patch));


        Log.LogInfo("Mimic 1.0.0 - Final Release [FINAL ASCENT PATCH].");

        // These two values are set on every load, whether or not any patches were applied.
        PhotonNetwork.MaxResendsBeforeDisconnect = 20;
        PhotonNetwork.SerializationRate = 20;
    }

    /// <summary>
    /// If ptype is null, it matches none of the switch arms and the method throws
    /// ArgumentOutOfRangeException. Only the given patch kind is inspected, yet CreateAndPatchAll
    /// applies every patch declared in patchClassType. For example, with Global_Hide_Names_Patch, a
    /// prefix from that class already on UIPlayerNames.UpdateName causes a warning and a skip;
    /// otherwise the whole class is applied.
    /// </summary>
    private static void CheckAndPatchMimic(MethodInfo? method, HarmonyPatchType? ptype,
        Type patchClassType)
    {
        if (method is null)
        {
            throw new ArgumentNullException(nameof(method), "Method couldn't be found");
        }

        var alreadyPatched = ptype switch
        {
            HarmonyPatchType.Prefix => IsMimicPatchedPrefix(method, patchClassType.Name),
            HarmonyPatchType.Postfix => IsMimicPatchedPostfix(method, patchClassType.Name),
            HarmonyPatchType.Transpiler => IsMimicPatchedTranspiler(method, patchClassType.Name),
            _ => throw new ArgumentOutOfRangeException(nameof(ptype), ptype, null)
        };

        if (!alreadyPatched)
        {
            Log.LogInfo($"Patching {method.Name} with {patchClassType.Name}");
            Harmony.CreateAndPatchAll(patchClassType);
        }
        else
        {
            Log.LogWarning($"{patchClassType.Name} already applied. Skipping...");
        }
    }

    /// <summary>
    /// Logger is only available on the plugin instance, so it is copied into the static Log before
    /// any static helper runs.
    /// </summary>
    private void Awake()
    {
        Log = Logger;
        DoPatch();
        Log.LogInfo($"Plugin {Name} is loaded!");
    }

    public static string Name => "MimicFinalAscentPatch";
    public static string Version => "1.0.0";
}
