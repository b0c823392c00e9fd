// Stand-in for the Mimic mod (com.emokami.mimic): its patch classes on the methods they target, doing nothing.
using System.Collections.Generic;
using HarmonyLib;
using Photon.Voice.Unity;

namespace Mimic;

public class No_Mimic_Fall_Shake;

[HarmonyPatch(typeof(UIPlayerNames), nameof(UIPlayerNames.UpdateName))]
public class Global_Hide_Names_Patch
{
    private static void Prefix() { }
}

[HarmonyPatch(typeof(MushroomZombie), nameof(MushroomZombie.Awake))]
public class Global_Zombie_Override
{
    private static void Postfix() { }
}

[HarmonyPatch(typeof(MicWrapper), nameof(MicWrapper.Read))]
public class Mic_Hook
{
    private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;
}

[HarmonyPatch(typeof(CharacterClimbing), nameof(CharacterClimbing.Update))]
public class No_Mimic_Climb_Shake
{
    private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;
}

[HarmonyPatch(typeof(CharacterMovement), nameof(CharacterMovement.RaycastGroundCheck))]
public class No_Mimic_Landing_Shake
{
    private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;
}

[HarmonyPatch(typeof(RunManager), nameof(RunManager.StartRun))]
public class Run_Start_Patch
{
    private static void Postfix() { }
}

[HarmonyPatch(typeof(MushroomZombie), nameof(MushroomZombie.RPC_PlaySFX))]
public class Silence_Disguised_Zombie
{
    private static void Prefix() { }
}

[HarmonyPatch(typeof(CharacterVoiceHandler), nameof(CharacterVoiceHandler.Start))]
public class Voice_Injection_Patch
{
    private static void Postfix() { }
}
