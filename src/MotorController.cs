/*
 * Drives a DC motor through a native library. Each public method covers one direction or stop,
 * calls the matching exported function and logs its integer result. The entry points follow JNI
 * naming but are called directly through P/Invoke, with no Java environment or object passed in.
 * Nothing here checks the result, keeps state or orders calls; each method is a single synchronous
 * native call.
 */
using UnityEngine;

public class MotorController : MonoBehaviour
{
    /// <summary>
    /// The library is loaded on the first call to any of these functions. If it is missing on the
    /// running platform, that call throws DllNotFoundException rather than returning a code.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("jnicmd_a133", EntryPoint = "Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorForward")]
    private static extern int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorForward();

    [System.Runtime.InteropServices.DllImport("jnicmd_a133", EntryPoint = "Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorBackward")]
    private static extern int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorBackward();

    [System.Runtime.InteropServices.DllImport("jnicmd_a133", EntryPoint = "Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorStop")]
    private static extern int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorStop();

    [System.Runtime.InteropServices.DllImport("jnicmd_a133", EntryPoint = "Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorTurnLeft")]
    private static extern int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorTurnLeft();

    [System.Runtime.InteropServices.DllImport("jnicmd_a133", EntryPoint = "Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorTurnRight")]
    private static extern int Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorTurnRight();

    public void MoveForward()
    {
        int result = Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorForward();
        Debug.Log($"MoveForward result: {result}");
    }

    public void MoveBackward()
    {
        int result = Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorBackward();
        Debug.Log($"MoveBackward result: {result}");
    }

    public void StopMotor()
    {
        int result = Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorStop();
        Debug.Log($"StopMotor result: {result}");
    }

    public void TurnLeft()
    {
        int result = Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorTurnLeft();
        Debug.Log($"TurnLeft result: {result}");
    }

    public void TurnRight()
    {
        int result = Java_com_cloudring_commonlib_cmd_JniCmd_dcmotorTurnRight();
        Debug.Log($"TurnRight result: {result}");
    }
}
