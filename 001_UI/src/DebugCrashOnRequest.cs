using UnityEngine;

/// <summary>
/// Empty Update still makes Unity call this each frame; it never crashes the game.
/// </summary>
public class DebugCrashOnRequest : MonoBehaviour
{
    private void Update()
    {
    }
}
