/*
 * Talks to a remote robot API, identifying the device by its Android ID. GetRobotLogin posts that
 * ID with a shared HttpClient and returns the first login record in the JSON array reply, or null
 * on any failure. RegisterRobotLogin and RegisterRobotMicro are coroutines that post form data
 * through UnityWebRequest and only log the outcome. Being static, the two coroutines must be
 * started with StartCoroutine from some MonoBehaviour, while the async method must be awaited.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using System.Linq;

public class RobotData : MonoBehaviour
{
  /// <summary>
  /// One static client is reused for every request rather than created per call, so requests share
  /// its connection pool.
  /// </summary>
  private static readonly HttpClient httpClient = new HttpClient();
  /// <summary>
  /// Property names match the JSON keys of the login reply, which Json.NET maps by name.
  /// </summary>
  public class RobotLoginData
  {
    public string robot_id { get; set; }
    public int idunits { get; set; }
    public string db { get; set; }
    public int idusers { get; set; }
    public string password { get; set; }
    public int idusertype { get; set; }
    public int micro { get; set; }
  }
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {

  }
  /// <summary>
  /// Reads Settings.Secure android_id through the Java bridge from the current Unity activity's
  /// content resolver. On any other platform it returns the literal Unsupported Platform text,
  /// which then goes out as the robot_id.
  /// </summary>
  public static string GetAndroidID()
  {
    if (Application.platform == RuntimePlatform.Android)
    {
      using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
      {
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
          using (AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver"))
          {
            using (AndroidJavaClass secureClass = new AndroidJavaClass("android.provider.Settings$Secure"))
            {
              return secureClass.CallStatic<string>("getString", contentResolver, "android_id");
            }
          }
        }
      }
    }
    return "Unsupported Platform";
  }
  public static async Task<RobotLoginData> GetRobotLogin()
  {
    string apiUrl = "https://robot-api.example/api/users/getloginzoerobot";
    string robotId = GetAndroidID();

    var formData = new Dictionary<string, string>
        {
            { "robot_id", robotId }
        };

    using (var content = new FormUrlEncodedContent(formData))
    {
      try
      {
        HttpResponseMessage response = await httpClient.PostAsync(apiUrl, content);
        string jsonResponse = await response.Content.ReadAsStringAsync();

        Debug.Log("📩 Resposta: " + response.StatusCode);

        if (response.IsSuccessStatusCode)
        {
          // The reply must be a JSON array. An object or invalid JSON throws, is logged in the
          // catch below, and the method returns null.
          List<RobotLoginData> parsedResponse = JsonConvert.DeserializeObject<RobotLoginData[]>(jsonResponse).ToList();

          if (parsedResponse != null && parsedResponse.Count > 0)
          {
            RobotLoginData loginData = parsedResponse[0];
            Debug.Log("✅ Robot ID: " + loginData.robot_id);
            Debug.Log($"✅ Usuário ID: {loginData.idusers}");
            Debug.Log($"✅ Unidade ID: {loginData.idunits}");
            Debug.Log("✅ Banco: " + loginData.db);
            Debug.Log($"✅ Tipo de Usuário: {loginData.idusertype}");
            return loginData;
          }
          else
          {
            Debug.LogWarning("⚠️ Nenhum dado encontrado para este robô.");
          }
        }
        else
        {
          Debug.LogError("❌ Erro ao buscar login: " + response.ReasonPhrase);
        }
      }
      catch (Exception e)
      {
        Debug.LogError("🚨 Exceção ao buscar login: " + e.Message);
      }
    }
    // Reached on an empty result, a non-success status or an exception, so callers must handle
    // null.
    return null;
  }
  public static IEnumerator RegisterRobotLogin(int idUsers, int idUnits, int idUserType, string password, string db, int micro)
  {
    string apiUrl = "https://robot-api.example/api/users/loginzoerobot";

    WWWForm form = new WWWForm();
    form.AddField("robot_id", GetAndroidID()); 
    form.AddField("idusers", idUsers);
    form.AddField("idunits", idUnits);
    form.AddField("idusertype", idUserType);
    form.AddField("password", password);
    form.AddField("db", db);
    form.AddField("micro", micro.ToString());

    using (UnityWebRequest request = UnityWebRequest.Post(apiUrl, form))
    {
      request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");

      yield return request.SendWebRequest();

      // Only status 200 counts as success. Other 2xx codes are logged as errors, and a network
      // failure gives responseCode 0.
      if (request.responseCode == 200)
      {
        Debug.Log("Login registrado com sucesso!");
      }
      else
      {
        Debug.LogError("Erro ao registrar login: " + request.error);
      }
    }
  }

  public static IEnumerator RegisterRobotMicro(string micro)
  {
    string apiUrl = "https://robot-api.example/api/users/updatezoerobotmicro";

    WWWForm form = new WWWForm();
    form.AddField("robot_id", GetAndroidID());
    // micro is sent as given, with no check that it holds a number.
    form.AddField("micro", micro);


    using (UnityWebRequest request = UnityWebRequest.Post(apiUrl, form))
    {
      request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");

      yield return request.SendWebRequest();

      if (request.responseCode == 200)
      {
        Debug.Log("Microfone atualizado com sucesso!");
      }
      else
      {
        Debug.LogError("Erro ao atualizar microfone: " + request.error);
      }
    }
  }


}
