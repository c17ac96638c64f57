/*
 * Runs the conversation screen. On load it hides helper objects, waits for the customizer's item
 * list and downloads each face part, then opens a chatbot session and starts a repeating
 * reachability check. Holding the mic button runs record, which joins 10-second microphone clips
 * into one clip and saves it through WriteFile. SendAudio waits for that file, posts it with the
 * mode and PlayerPrefs ids, and loads the answer's subtitle, optional image and audio, which
 * syncCoroutineForRecord plays while the face animates. The shared end flag set by StopRecording
 * ends a recording, and respostaIxneno carries the last answer's mode into the next request.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class Conversation : MonoBehaviour
{
    AudioSource source;
    AudioClip clip;
    GameObject outObj;
    /// <summary>
    /// Last accepted answer; its Modo is sent with the next recording, so the mode chosen by the
    /// server carries from one turn to the next.
    /// </summary>
    public Answer respostaIxneno = new Answer();
    Animator faceAnime;
    WriteFile writeFile;
    /// <summary>
    /// Set by stopNGoBack for 2 seconds; record polls it each frame and stops recording once it is
    /// true.
    /// </summary>
    public bool end;
    /// <summary>
    /// Updated by checkInternet; when true, OpenBack leaves the scene without showing the exit
    /// panel.
    /// </summary>
    public bool noInternet = false;

    /// <summary>
    /// Blocks showSubtitle for 1 second after each toggle.
    /// </summary>
    bool cooldownLeg = false;

    GameObject noInternetObj;
    Animator microAnime;

    /// <summary>
    /// Filled by getSessionID from the custid attribute of the chatbot reply.
    /// </summary>
    string sessionID;

    Text legTxt;

    public GameObject BotaoMicrofone;
    public Image Imagem;

    Animator animeCamera;

    /// <summary>
    /// Finds every scene object by name while they are still active, since GameObject.Find skips
    /// inactive objects, and only then hides the image, exit panel and error text. The menu
    /// camera's animator stays off until WaitToDeactivateScene turns it back on.
    /// </summary>
    void Awake()
    {
        GameObject ac = GameObject.Find("MainMenu Camera");
        animeCamera = ac.GetComponent<Animator>();
        animeCamera.enabled = false;

        ac.GetComponent<Camera>().backgroundColor = new Color(0.9686275f, 1, 0.2235294f);

        faceAnime = GameObject.Find("Canvas - Conversation").GetComponent<Animator>();
        microAnime = GameObject.Find("Micro").GetComponent<Animator>();
        BotaoMicrofone = GameObject.Find("Micro");

        Imagem = GameObject.Find("Imagem").GetComponent<Image>();
        Imagem.gameObject.SetActive(false);

        outObj = GameObject.Find("Sair");
        outObj.SetActive(false);

        legTxt = GameObject.Find("txtLeg").GetComponent<Text>();

        noInternetObj = GameObject.Find("txtError");
        noInternetObj.SetActive(false);

        writeFile = GetComponent<WriteFile>();
        source = GameObject.Find("Audio Source").GetComponent<AudioSource>();

        StartCoroutine(CoroutineToSync());
    }

    /// <summary>
    /// Waits until APICustomize reports its items, then reads the ';'-separated list as eye, cheek,
    /// feature and eyeglass, so it needs at least four entries. Each part finishes downloading
    /// before the next starts; only after all four does it start the session and reachability
    /// coroutines and remove the Load object.
    /// </summary>
    public IEnumerator CoroutineToSync()
    {
        yield return new WaitForFixedUpdate();

        //Customize

        var API = APICustomize.instance;

        while(!API.checkdItens)
            yield return new WaitForEndOfFrame();

        var itens = API.actualItens.Split(';');

        //Eye
        string eye = itens[0];
        List<Image> eyes = new List<Image>(2);
        eyes.Add(GameObject.Find("Left_Eye").GetComponent<Image>());
        eyes.Add(GameObject.Find("Right_Eye").GetComponent<Image>());

        yield return StartCoroutine(DownloadPhoto(eye, eyes));

        //Cheek
        string cheek = itens[1];
        List<Image> cheeks = new List<Image>(2);
        cheeks.Add(GameObject.Find("Bochecha_Right").GetComponent<Image>());
        cheeks.Add(GameObject.Find("Bochecha").GetComponent<Image>());

        yield return StartCoroutine(DownloadPhoto(cheek, cheeks));

        //Feature
        string feat = itens[2];
        List<Image> features = new List<Image>(2);
        features.Add(GameObject.Find("FeatRight").GetComponent<Image>());
        features.Add(GameObject.Find("FeatLeft").GetComponent<Image>());

        yield return StartCoroutine(DownloadPhoto(feat, features));

        //Eyeglass
        string eyeglass = itens[3];
        List<Image> eyeglasses = new List<Image>(1);
        eyeglasses.Add(GameObject.Find("Eyeglass").GetComponent<Image>());

        yield return StartCoroutine(DownloadPhoto(eyeglass, eyeglasses));

        //Conversation

        StartCoroutine(getSessionID());
        StartCoroutine(checkInternet());

        yield return new WaitForEndOfFrame();
        Destroy(GameObject.Find("Load"));
    }

    /// <summary>
    /// Returns the text after the last underscore, e.g. "a_b_0" gives "0"; a name without
    /// underscores comes back whole.
    /// </summary>
    string LastPart(string str)
    {
        var itens = str.Split('_');

        return itens[itens.Length - 1];
    }
    IEnumerator DownloadPhoto(string name, List<Image> imgs)
    {

        // A "0" suffix means no item: the images lose their sprite and become fully transparent.
        if (LastPart(name) == "0")
        {
            foreach (var img in imgs)
            {
                img.sprite = null;
                img.color = new Color(1, 1, 1, 0);
            }

        }
        else
        {
            // Fetches the part as a PNG from the server in ReadingFile.iploc and shares one
            // sprite, pivot at bottom-left, across all images in the list, made opaque again.
            string url = $"http://{ReadingFile.iploc}/ixnenoGamesResources/CustomizeIxneno/" + name + ".png";

            using (WWW www = new WWW(url))
            {
                yield return www;

                Sprite spr = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));

                foreach (var img in imgs)
                {
                    img.sprite = spr;
                    img.color = new Color(1, 1, 1, 1);
                }
            }
        }
    }
    /// <summary>
    /// Flips the animator's leg flag and hands the old value to the button, so the button shows the
    /// new state.
    /// </summary>
    public void showSubtitle(LegBtn leg)
    {
        if (!cooldownLeg)
        {
            bool subtitle = faceAnime.GetBool("leg");
            faceAnime.SetBool("leg", !subtitle);
            leg.changeSprite(subtitle);
            StartCoroutine(CooldownLegend());
        }
    }

    IEnumerator CooldownLegend()
    {
        cooldownLeg = true;
        yield return new WaitForSecondsRealtime(1f);
        cooldownLeg = false;
    }

    /// <summary>
    /// Loops for as long as the coroutine runs: when unreachable it shows the error text and checks
    /// again after 5 seconds; when reachable it waits 5 plus 5, so 10 seconds between checks.
    /// </summary>
    public IEnumerator checkInternet()
    {
        while (true)
        {

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                noInternet = true;
                noInternetObj.SetActive(true);
            }
            else
            {
                noInternet = false;
                noInternetObj.SetActive(false);
                yield return new WaitForSecondsRealtime(5f);
            }
            yield return new WaitForSecondsRealtime(5f);
        }
    }
    /// <summary>
    /// 1 loads the Transition scene on top, asks it to load SampleScene, then unloads this scene;
    /// any other value just closes the exit panel.
    /// </summary>
    public void GoBack(int i)
    {
        if (i == 1)
        {
            var loading = SceneManager.LoadSceneAsync("Transition", LoadSceneMode.Additive);
            loading.completed +=
                (asyncOperation) =>
                {
                    GameObject.Find("Canvas - Transition").GetComponent<Transition_Controller>().StartLoadingScene("SampleScene");
                    StartCoroutine(WaitToDeactivateScene());
                };
        }
        else
        {
            outObj.SetActive(false);
        }

    }


    /// <summary>
    /// The 0.6 second real-time wait runs before the menu camera's animator is re-enabled and
    /// FaceConversation is unloaded with its objects.
    /// </summary>
    IEnumerator WaitToDeactivateScene()
    {
        yield return new WaitForSecondsRealtime(.6f);

        animeCamera.enabled = true;
        SceneManager.UnloadSceneAsync("FaceConversation", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
    }

    /// <summary>
    /// Without internet it leaves at once; otherwise it shows the exit panel, whose choice comes
    /// back through GoBack.
    /// </summary>
    public void OpenBack()
    {
        if (noInternet)
        {
            GoBack(1);
        }
        else
        {
            outObj.SetActive(true);
        }

    }
    /// <summary>
    /// Waits for WriteFile.loadAudio and then plays the clip it stored in audioLoaded.
    /// </summary>
    IEnumerator LoadAudioCor()
    {
        yield return StartCoroutine(writeFile.loadAudio());

        source.clip = writeFile.audioLoaded;
        source.Play(); //Toca o audio
    }

    public void StartRecording()
    {
        StartCoroutine(syncCoroutineForRecord());
    }

    public void StopRecording()
    {
        Debug.Log("Out");
        StartCoroutine(stopNGoBack());

    }

    /// <summary>
    /// Keeps end true for 2 seconds so record, which checks once per frame, sees it, then clears it
    /// for the next turn.
    /// </summary>
    IEnumerator stopNGoBack()
    {
        end = true;

        yield return new WaitForSecondsRealtime(2f);

        end = false;
    }

    /// <summary>
    /// One full turn: record until release, hide the mic and show loading while SendAudio runs,
    /// then play the answer. Talking starts 0.3 s after playback and lasts clip.length - 0.5 s, so
    /// with a 4 s clip the face talks from 0.3 s to 3.8 s and the button returns 0.2 s before the
    /// audio ends.
    /// </summary>
    public IEnumerator syncCoroutineForRecord()
    {
        // The image from the previous answer is hidden before each new turn.
        Imagem.gameObject.SetActive(false);

        yield return StartCoroutine(record());//Grava o audio

        BotaoMicrofone.SetActive(false);
        microAnime.SetBool("Loading", true);

        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(SendAudio());//Envia o audio

        microAnime.SetBool("Loading", false);
        source.Play(); //Toca o audio
        yield return new WaitForSecondsRealtime(.3f);
        BotaoMicrofone.SetActive(false);
        faceAnime.SetBool("Talking", true);
        yield return new WaitForSecondsRealtime(clip == null ? 0f : clip.length - .5f);  //Espera que o audio termine de tocar
        faceAnime.SetBool("Talking", false);
        BotaoMicrofone.SetActive(true);


    }
    IEnumerator intent()
    {
        yield break;
    }

    //Cria session ID
    IEnumerator getSessionID()
    {
        string url = "https://chatbot.example/pandora/talk-xml";

        WWWForm form = new WWWForm(); //Estrutura do form

        // Preenche o form
        form.AddField("input", "anything");
        form.AddField("botid", "BOT_ID_PLACEHOLDER");


        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            yield return www.SendWebRequest();   // Espera até receber a resposta

            if (www.isNetworkError || www.isHttpError)  // Se houve erro
            {
                Debug.LogWarning(www.error);
            }

            else
            {

                string response = www.downloadHandler.text; //String com os dados do WWWForm

                // The id is the text between custid=" (8 characters) and the next "><, e.g.
                // custid="abc"><x gives abc.
                int start = response.IndexOf("custid=\"");

                string newresponse = response.Remove(0, start + 8);
                int end = newresponse.IndexOf("\"><");

                newresponse = newresponse.Remove(end);
                Debug.Log(newresponse);

                sessionID = newresponse;

            }
        }

    }

    //Criar e enviar arquivo de áudio
    [Serializable]
    public class Answer
    {
        /// <summary>
        /// Filled by JsonUtility from the server reply, so field names must match the JSON keys;
        /// SendAudio accepts a reply only when status is 200.
        /// </summary>
        public int status;
        public string url_audio;

        public string TextoAudio;

        public int Vezes;

        public string ExemploResposta;

        /// <summary>
        /// Sent back as the Modo field of the next SendAudio form.
        /// </summary>
        public int Modo = 0;
        public bool Final;

        public double Coerencia;

        public bool Validou;

        public string IxnenoEntendeu;

        public int Ordem;

        public int IxnenoTalking;

        public int ProximoIxnenoTalking;

    }


    /// <summary>
    /// Polls each frame until tempAudio.wav exists; record deletes the old file before WriteFile
    /// writes the new one, so the wait is for this turn's recording.
    /// </summary>
    IEnumerator SendAudio()
    {
        string path = Application.persistentDataPath + "/" + "tempAudio.wav";

        bool fileFound = false;

        while (!fileFound)
        {
            if (File.Exists(path))
            {
                fileFound = true;
            }

            yield return new WaitForEndOfFrame();
        }

        WWWForm form = new WWWForm(); //Estrutura do form

        // The form carries the wav bytes, the current mode and the Matricula and unit ids saved in
        // PlayerPrefs under IDMat and IDUnit.
        form.AddBinaryData("Arquivo", writeFile.getAudioFile("file://" + Application.persistentDataPath + "/" + "tempAudio.wav").bytes);

        form.AddField("Modo", respostaIxneno.Modo);
        form.AddField("Matricula", PlayerPrefs.GetInt("IDMat"));
        form.AddField("IDUnidade", PlayerPrefs.GetInt("IDUnit"));

        using (UnityWebRequest www = UnityWebRequest.Post(route+"/api/chattime/recognizeAudio/API_KEY_PLACEHOLDER", form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.downloadHandler.text);
            }
            else
            {
                string Json = www.downloadHandler.text;

                Answer answer = JsonUtility.FromJson<Answer>(Json);

                // Only a 200 status replaces respostaIxneno, the subtitle and the clip; otherwise the
                // previous ones remain.
                if (answer.status == 200)
                {
                    respostaIxneno = answer;

                    legTxt.text = answer.TextoAudio;

                    Debug.Log(answer.TextoAudio);

                    if (answer.TextoAudio.Contains("<image>"))
                    {
                        // Takes the text between the first '>' and the next '<', e.g.
                        // "<image>pic</image>" gives "pic".
                        string link = answer.TextoAudio.Split('>')[1].Split('<')[0];
                        Debug.Log(link);

                        StartCoroutine(LoadImage(link));
                    }

                    // Loads the answer audio and sets it on the source; playback starts later in
                    // syncCoroutineForRecord.
                    using (WWW wwwclip = new WWW(answer.url_audio))
                    {

                        yield return wwwclip;

                        clip = wwwclip.GetAudioClip();

                        clip.name = "Answer";

                        source.clip = clip;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Records from the microphone WriteFile picks, at 24000 Hz in 10-second clips, starting a new
    /// clip each time the frame-time counter reaches 10 s, until end turns true.
    /// </summary>
    IEnumerator record()
    {
        end = false;

        int micToUse = writeFile.CheckMicro();      //Determina qual microfone propriedade vai usar

        int frequency = 24000;  //Frequência de amostra do áudio

        yield return new WaitForSecondsRealtime(0.1f);

        List<AudioClip> clips = new List<AudioClip>(); //Gera lista do que vai ser gravado

        clips.Add(Microphone.Start(Microphone.devices[micToUse], false, 10, frequency));   //Começa a gravar

        float timeRecording = 0.0f; //Instancia como 0


        while (!end)   //Enquanto o botão está segurado, segue gravando
        {
            timeRecording += Time.deltaTime;

            if (timeRecording >= 10f)//Se gravando por mais de 10s:
            {
                Microphone.End(Microphone.devices[micToUse]);//Termina a gravação do clip atual (10s)
                clips.Add(Microphone.Start(Microphone.devices[micToUse], false, 10, frequency)); //Grava o próximo clip
                timeRecording = 0f;//Reseta o contador de tempo
            }
            yield return new WaitForEndOfFrame();
        }


        Microphone.End(Microphone.devices[micToUse]); //Termina a gravação do clip atual

        int samplerate = 24000;

        // Samples taken by the last clip; 3.5 s into it gives 84000.
        float startIndex = timeRecording * samplerate;

        AudioClip clipMicro;

        if (clips.Count > 0) //Cria Clip "merge" que terá os clips de gravação
        {
            // Full clips plus the partial last one: held for 23.5 s, two full clips and 3.5 s give
            // 2 * 240000 + 84000 = 564000 samples.
            int lengthAudio = samplerate * 10 * (clips.Count - 1) + (int)startIndex;
            if (lengthAudio > 0)
            {
                clipMicro = AudioClip.Create("Merge", lengthAudio, 1, samplerate, false);
            }
            else
            {
                clipMicro = AudioClip.Create("Merge", samplerate, 1, samplerate, false);
            }
        }
        else
        {
            clipMicro = AudioClip.Create("Merge", samplerate, 1, samplerate, false);
        }

        if (clips.Count > 0)    //Se tiver algum clip gravado, executa
        {
            List<float> clipsMerged = new List<float>();  //Cria uma lista de floats onde terá todas informações de áudio dos clips
            clipsMerged.Add(0f);

            for (int i = 0; i < clips.Count; i++)  //Repete pela qnt de clips
            {

                if (i == clips.Count - 1)
                {
                    float[] samples = new float[clips[i].samples * clips[i].channels];    //Cria uma lista de float com a qnt de canais e samples
                    clips[i].GetData(samples, 0); //Determina qual o clip e insere os dados seu na lista


                    List<float> sampList = new List<float>();
                    sampList.AddRange(samples);

                    // 240000 is one 10 s clip at 24000 Hz; removing everything after startIndex
                    // keeps only what was recorded, e.g. 84000 kept and 156000 dropped.
                    int countIndex = samplerate * 10 - (int)startIndex;


                    sampList.RemoveRange((int)startIndex, countIndex);
                    Debug.Log(sampList.Count);

                    clipsMerged.AddRange(sampList);   //Adiciona os dados na lista





                }
                else
                {
                    float[] samples = new float[clips[i].samples * clips[i].channels];    //Cria uma lista de float com a qnt de canais e samples
                    clips[i].GetData(samples, 0); //Determina qual o clip e insere os dados seu na lista


                    clipsMerged.AddRange(samples);   //Adiciona os dados na lista

                }

            }

            clipMicro.SetData(clipsMerged.ToArray(), 0);    //Insere esses dados na lista de dados do clipMicro

        }
        //Create audio file in phone
        if (File.Exists(Application.persistentDataPath + "/" + "tempAudio.wav"))
        {
            File.Delete(Application.persistentDataPath + "/" + "tempAudio.wav");
        }


        // WriteFile saves clipMicro as tempAudio.wav, the file SendAudio waits for and uploads.
        writeFile.CreateAudio(clipMicro);   //Cria o áudio com os dados gravados


    }


    /// <summary>
    /// Shows the answer image once downloaded, pivot at bottom-left; on error it only logs and the
    /// image stays hidden.
    /// </summary>
    IEnumerator LoadImage(string MediaUrl)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(MediaUrl);
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
            Debug.Log(request.error);
        else
        {
            Imagem.gameObject.SetActive(true);
            var texture = ((DownloadHandlerTexture)request.downloadHandler).texture;
            Imagem.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        }
    }

    #region MODO ROBO

    /// <summary>
    /// Base address for the recognizeAudio request in SendAudio.
    /// </summary>
    string route = "https://robot.example";

    #endregion
}
