using Classes;
using UnityEngine;

/// <summary>
/// Debug helper: Ctrl+Shift+Alt+C reports a crash through CrashHandler, which shows the crash
/// dialog.
/// </summary>
public class DebugCrashOnRequest : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.C) && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
        {
            CrashHandler.Report("Падение по запросу (отладочная комбинация клавиш)");
        }
    }
}
