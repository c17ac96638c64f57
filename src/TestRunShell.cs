/*
 * Launches a shell script named arquivoteste.sh from the app's data folder through the operating
 * system shell.
 */
using UnityEngine;
using System.Diagnostics;

public class TestRunShell : MonoBehaviour
{
    public void RunShell()
    {
        ProcessStartInfo ps = new ProcessStartInfo();
        ps.FileName = "arquivoteste.sh";
        ps.WorkingDirectory = Application.dataPath;
        ps.UseShellExecute = true;
        Process.Start(ps);
    }
}
