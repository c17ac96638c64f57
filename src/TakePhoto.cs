/*
 * Shows the first webcam's live feed on a RawImage and, on request, sends three snapshots to a
 * face recognition endpoint. Awake starts the camera, and Update keeps the image's aspect ratio
 * and vertical flip in step with the feed. takePhoto grabs frames half a second apart, encodes
 * each as PNG and posts them as one multipart form, then shows the raw reply in a text object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class TakePhoto : MonoBehaviour
{
  WebCamTexture webCamTexture;

  bool camAvailable;

  Texture defaultBackground;

  public RawImage background;
  public AspectRatioFitter fit;
  public bool response = false;

  // Use this for initialization
  void Awake()
  {

    defaultBackground = background.texture;
    WebCamDevice[] devices = WebCamTexture.devices;

    if (devices.Length == 0)
    {
      camAvailable = false;
      return;
    }

    // The screen size is only a requested resolution and the device may pick another, which is why
    // Update reads the actual width and height each frame.
    webCamTexture = new WebCamTexture(devices[0].name, Screen.width, Screen.height);
    webCamTexture.Play();
    background.texture = webCamTexture;

    camAvailable = true;

  }

  // Update is called once per frame
  void Update()
  {
    if (!camAvailable)
      return;

    // A 1280x720 feed gives a ratio of about 1.78, so the fitter keeps the image at 16:9.
    float ratio = (float)webCamTexture.width / webCamTexture.height;
    fit.aspectRatio = ratio;

    float scaleY = webCamTexture.videoVerticallyMirrored ? -1f : 1f;
    background.rectTransform.localScale = new Vector3(1f, scaleY, 1f);

    background.rectTransform.localEulerAngles = new Vector3(0, 0, 0);
  }

  public void CorTakePhoto()
  {
    StartCoroutine(takePhoto());
  }

  public IEnumerator takePhoto()
  {
    // Relies on Awake having found a camera. Each snapshot is copied into a new texture at the
    // feed's current size.
    Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height);
    photo.SetPixels(webCamTexture.GetPixels());
    photo.Apply();

    byte[] photo1 = photo.EncodeToPNG();

    yield return new WaitForSecondsRealtime(0.5f);

    photo = new Texture2D(webCamTexture.width, webCamTexture.height);
    photo.SetPixels(webCamTexture.GetPixels());
    photo.Apply();

    byte[] photo2 = photo.EncodeToPNG();

    yield return new WaitForSecondsRealtime(0.5f);

    photo = new Texture2D(webCamTexture.width, webCamTexture.height);
    photo.SetPixels(webCamTexture.GetPixels());
    photo.Apply();

    byte[] photo3 = photo.EncodeToPNG();
    WWWForm form = new WWWForm();

    form.AddBinaryData("foto", photo1);
    form.AddBinaryData("foto2", photo2);
    form.AddBinaryData("foto3", photo3);

    string url = "https://robot-api.example/api/alexa/recognizeFace/YOUR_API_TOKEN";

    using (UnityWebRequest www = UnityWebRequest.Post(url, form))
    {

      www.downloadHandler = new DownloadHandlerBuffer();
      yield return www.SendWebRequest();
      Debug.Log(www.downloadHandler.text);

      Text txt = GameObject.Find("TextTeste").GetComponent<Text>();
      txt.text = www.downloadHandler.text;
    }
  }
}
