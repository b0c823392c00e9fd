// Stand-in for the game PEAK (Final Ascent) and Photon: only the members the plug-in and Mimic touch.
namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static int MaxResendsBeforeDisconnect { get; set; } = 7;
        public static int SerializationRate { get; set; } = 10;
    }
}

namespace Photon.Voice.Unity
{
    public class MicWrapper
    {
        public bool Read(float[] buffer) => false;
    }
}

public class CharacterData
{
    public float fallSeconds;
}

public class Character
{
    public CharacterData data = new();

    public void RPCA_Fall(float seconds, float screenShake)
    {
        if (screenShake > 0f)
        {
            GamefeelHandler.instance.AddPerlinShake(screenShake, 0.4f, 15f);
        }
        if (seconds > data.fallSeconds)
        {
            data.fallSeconds = seconds;
        }
    }
}

// The real one moves the camera; this one adds up the shake it is given.
public class GamefeelHandler
{
    public static GamefeelHandler instance = new();
    public float perlinShake;

    public void AddPerlinShake(float amount, float duration, float scale) => perlinShake += amount;
}

public class UIPlayerNames
{
    public void UpdateName() { }
}

public class MushroomZombie
{
    public void Awake() { }
    public void RPC_PlaySFX() { }
}

public class CharacterClimbing
{
    public void Update() { }
}

public class CharacterMovement
{
    public void RaycastGroundCheck() { }
}

public class RunManager
{
    public void StartRun() { }
}

public class CharacterVoiceHandler
{
    public void Start() { }
}
