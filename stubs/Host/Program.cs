// Stand-in for BepInEx's loader in PEAK: Mimic loads first, then the plug-in's Awake is called as Unity does.
using System;
using System.Reflection;
using HarmonyLib;
using Mimic;
using MimicFinalAscentPatch;
using Photon.Pun;

// On Final Ascent Mimic gets only part of its patches in
Harmony.CreateAndPatchAll(typeof(Global_Hide_Names_Patch));
Harmony.CreateAndPatchAll(typeof(No_Mimic_Climb_Shake));

typeof(MimicFinalAscentPatchPlugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance)!
    .Invoke(new MimicFinalAscentPatchPlugin(), null);

var character = new Character();
character.RPCA_Fall(2f, 5f);
Console.WriteLine($"Fall seconds: {character.data.fallSeconds}, camera shake: {GamefeelHandler.instance.perlinShake}");
Console.WriteLine($"MaxResendsBeforeDisconnect: {PhotonNetwork.MaxResendsBeforeDisconnect}, SerializationRate: {PhotonNetwork.SerializationRate}");
