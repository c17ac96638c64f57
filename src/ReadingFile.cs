/*
 * Loads saved login settings at startup into static fields that other code reads, and keeps the
 * chosen microphone index in a separate file. Start picks a folder by platform, parses login.txt
 * as semicolon-separated fields and builds the server route. It always sets canGo in finally, so
 * waiting code continues even when the file is missing or malformed. CheckMicro and UpdateMicro
 * read and write micro.txt in the same folder, so they rely on Start having set path.
 */
using System;
using System.IO;
using UnityEngine;

public class ReadingFile : MonoBehaviour
{
  public enum UserType
  {
    Admin = 1,
    Teacher = 2,
    Demo = 3,
    PrivaLorStudent = 4,
    IxnenoStudent = 5
  }

  public static bool canGo = false;
  public bool developing;
  public bool iplocal;
  public static string idmatricula;
  public static string senha;
  public static string iploc;
  public static string banco;
  public static string idUnit;
  public static string route;
  private string path;
  public UserType userType = UserType.Demo;

  void Awake()
  {

  }

  // Start is called before the first frame update
  void Start()
  {
    Debug.Log(Application.persistentDataPath);
    if (Application.platform == RuntimePlatform.Android)
    {
      path = $"{Application.persistentDataPath}/";

    }
    else if (Application.platform == RuntimePlatform.WindowsEditor)
    {
      // Removing the product name leaves the parent company folder, so this points at a
      // RobotIngles folder beside the app's own data folder.
      path = $"{Application.persistentDataPath.Replace(Application.productName, "")}RobotIngles/";
    }

    string filePath = $"{path}login.txt";

    try
    {
      if (File.Exists(filePath))
      {
        StreamReader reader = new StreamReader(filePath);

        string readString = reader.ReadToEnd();
        reader.Close();

        // Fields in order are database, enrolment id, password, IP, unit id and user type. Fewer
        // than six parts throws and is caught below, leaving the fields after the failure point
        // unset.
        string[] fileData = readString.Split(';');

        banco = fileData[0];
        idmatricula = fileData[1];
        senha = fileData[2];
        iploc = fileData[3];
        idUnit = fileData[4];
        // A non-numeric type parses as 0, which matches no enum member.
        int.TryParse(fileData[5], out int type);
        userType = (UserType)type;
        if (iplocal)
        {
          route = "http://localhost:1337";
        }
        else
        {
          route = $"http://{iploc}:1337";
        }
      }
    }
    catch (System.Exception e)
    {
      Debug.Log("Erro ao ler arquivo de login: " + e.Message);
    }
    finally
    {
      canGo = true;
    }
  }

  public int CheckMicro()
  {
    string filePath = $"{path}micro.txt";
    int micro = 0;

    if (File.Exists(filePath))
    {
      string readString = File.ReadAllText(filePath);

      micro = Convert.ToInt32(readString);

      if (micro >= Microphone.devices.Length)
      {
        micro = 0;
        File.Delete(filePath);
        File.WriteAllText(filePath, "0");
      }
    }
    else
    {
      File.WriteAllText(filePath, "0");
    }

    return micro;
  }

  public void UpdateMicro(int newMic)
  {
    string filePath = $"{path}micro.txt";
    if (File.Exists(filePath))
    {
      File.Delete(filePath);
    }

    File.WriteAllText(filePath, newMic.ToString());

  }

  public static Texture2D LoadPNG(string filePath)
  {

    Texture2D tex = null;
    byte[] fileData;

    if (File.Exists(filePath))
    {
      fileData = File.ReadAllBytes(filePath);
      tex = new Texture2D(2, 2);
      tex.LoadImage(fileData);
    }
    return tex;
  }

}
