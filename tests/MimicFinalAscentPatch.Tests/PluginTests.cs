/*
 * Runs Mimic's partial load and the plug-in's Awake once, then checks the outcome through
 * Harmony's patch records and the stub game. It checks that each listed target carries exactly one
 * patch of its kind from the expected class, and that a fall keeps its seconds but adds no camera
 * shake. It also checks that both Photon settings read 20 and that the private CheckAndPatchMimic
 * throws on a null method.
 */
using System;
using System.Reflection;
using HarmonyLib;
using Mimic;
using MimicFinalAscentPatch.Patchers;
using Photon.Pun;
using Photon.Voice.Unity;
using Xunit;

namespace MimicFinalAscentPatch.Tests;

public class PluginTests
{
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    // Harmony's patches are global to the process: Mimic's partial load and the plug-in run once
    static PluginTests()
    {
        Harmony.CreateAndPatchAll(typeof(Global_Hide_Names_Patch));
        Harmony.CreateAndPatchAll(typeof(Global_Zombie_Override));
        // Only three Mimic classes are patched here, but the list below expects all eight, so the
        // test passes only if Awake patches the other five and does not patch these three a second
        // time.
        Harmony.CreateAndPatchAll(typeof(No_Mimic_Climb_Shake));
        typeof(MimicFinalAscentPatchPlugin).GetMethod("Awake", Private)!.Invoke(new MimicFinalAscentPatchPlugin(), null);
    }

    [Fact]
    public void EachPatchIsInOnceOfItsKind()
    {
        (Type target, string method, HarmonyPatchType kind, Type patch)[] expected =
        [
            (typeof(Character), nameof(Character.RPCA_Fall), HarmonyPatchType.Transpiler, typeof(MimicFallShakeFinalAscent)),
            (typeof(UIPlayerNames), nameof(UIPlayerNames.UpdateName), HarmonyPatchType.Prefix, typeof(Global_Hide_Names_Patch)),
            (typeof(MushroomZombie), nameof(MushroomZombie.Awake), HarmonyPatchType.Postfix, typeof(Global_Zombie_Override)),
            (typeof(MicWrapper), nameof(MicWrapper.Read), HarmonyPatchType.Transpiler, typeof(Mic_Hook)),
            (typeof(CharacterClimbing), nameof(CharacterClimbing.Update), HarmonyPatchType.Transpiler, typeof(No_Mimic_Climb_Shake)),
            (typeof(CharacterMovement), nameof(CharacterMovement.RaycastGroundCheck), HarmonyPatchType.Transpiler, typeof(No_Mimic_Landing_Shake)),
            (typeof(RunManager), nameof(RunManager.StartRun), HarmonyPatchType.Postfix, typeof(Run_Start_Patch)),
            (typeof(MushroomZombie), nameof(MushroomZombie.RPC_PlaySFX), HarmonyPatchType.Prefix, typeof(Silence_Disguised_Zombie)),
            (typeof(CharacterVoiceHandler), nameof(CharacterVoiceHandler.Start), HarmonyPatchType.Postfix, typeof(Voice_Injection_Patch)),
        ];
        foreach (var (target, method, kind, patch) in expected)
        {
            var info = Harmony.GetPatchInfo(AccessTools.Method(target, method));
            // Any kind other than Prefix and Postfix reads the Transpilers list, which covers
            // every entry above since only those three kinds appear.
            var patches = kind switch
            {
                HarmonyPatchType.Prefix => info.Prefixes,
                HarmonyPatchType.Postfix => info.Postfixes,
                _ => info.Transpilers
            };
            // Patches from other classes on the same method are ignored, while zero or two patches
            // from the expected class fail.
            Assert.Single(patches, p => p.PatchMethod.DeclaringType == patch);
        }
    }

    [Fact]
    public void FallKeepsItsSecondsWithoutShake()
    {
        var character = new Character();
        // Seconds 2 is above the starting 0, so fallSeconds becomes 2.
        character.RPCA_Fall(2f, 5f);
        Assert.Equal(2f, character.data.fallSeconds);
        // The stub's AddPerlinShake would add 5 to the shared total here. The transpiler replaces
        // that call with four pops, its three arguments plus the handler, so the total stays 0.
        Assert.Equal(0f, GamefeelHandler.instance.perlinShake);
    }

    [Fact]
    public void TunesPhoton()
    {
        // The stub starts these at 7 and 10, so reading 20 shows the plug-in set them.
        Assert.Equal(20, PhotonNetwork.MaxResendsBeforeDisconnect);
        Assert.Equal(20, PhotonNetwork.SerializationRate);
    }

    [Fact]
    public void MissingMethodThrows()
    {
        var check = typeof(MimicFinalAscentPatchPlugin).GetMethod("CheckAndPatchMimic", Private)!;
        // The method is invoked with no target, so it is static. DoNotWrapExceptions lets the
        // ArgumentNullException surface directly instead of inside a TargetInvocationException.
        Assert.Throws<ArgumentNullException>(() => check.Invoke(null, BindingFlags.DoNotWrapExceptions, null,
            [null, HarmonyPatchType.Prefix, typeof(Global_Hide_Names_Patch)], null));
    }
}
