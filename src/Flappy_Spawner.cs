/*
 * Runs a flier session: it creates the player, spawns obstacle rows from pooled objects, counts
 * points and settles coins at the end. The static speed rises slowly while a run is active.
 * Together with perkSpeed and perkSlowMotion, it sets how fast obstacles travel in Flappy_MoveObs
 * and how long the spawner waits between rows. Flappy_Control starts the point counting and calls
 * EndFunction, and Flappy_Questions calls AnswerQuestion. RestartLevel resets this state and
 * creates a fresh player without reloading the scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Flappy_Spawner : MonoBehaviour
{
    public static Flappy_Spawner instance;
    public GameObject playerPrefab,objCoin;
    GameObject objPlayerActive;
    /// <summary>
    /// These static values are read by every moving obstacle each frame, so changing them takes
    /// effect at once on the whole screen.
    /// </summary>
    public static float speed=1,perkSpeed=0,perkSlowMotion=0;
    [System.Serializable]
    public class ListOfObjects
    {
        /// <summary>
        /// Each row holds five lane codes: 0 leaves the lane empty, 2 is a quiz box, and any other
        /// code n takes an object from pool n - 1.
        /// </summary>
        public List<int> objects;
    }
    public List<ListOfObjects> listOfObjects;
    public List<GameObject> smokes;
    bool wrongAnime=false;
    /// <summary>
    /// levelsSinceQuestion counts the rows spawned since the last quiz box, and points holds the
    /// score of the current run.
    /// </summary>
    int levelsSinceQuestion=0,points=0;
    /// <summary>
    /// Holds the coin objects earned from right answers in this run; their count is added to the
    /// coins paid out at the end.
    /// </summary>
    List<GameObject> coinsObjs;
    Animator animeThis;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        objPlayerActive = Instantiate(playerPrefab);
        objPlayerActive.transform.position = new Vector2(-6.5f,0);
        StartCoroutine(SpawnObjects());
        animeThis = GetComponent<Animator>();
        coinsObjs = new List<GameObject>();
    }
    public void StartCountingPoints()
    {
        StartCoroutine(CountPoints());
    }
    IEnumerator CountPoints()
    {
        Text txtPoints = GameObject.Find("Points").GetComponent<Text>();
        txtPoints.text="0";
        // Adds one point per scaled second while the run lasts; the wait also pauses while
        // timeScale is 0 during a quiz.
        while(!Flappy_Control.ended)
        {
            points++;
            txtPoints.text=points.ToString();
            yield return new WaitForSeconds(1);
        }
    }
    void Update()
    {
        if(!Flappy_Control.ended && speed < 3)
        {
            // Speed grows by 1 every 30 seconds, so it climbs from 1 to the cap of 3 in about a
            // minute.
            speed+=Time.deltaTime/30;
        }
    }
    IEnumerator SpawnObjects()
    {
        yield return new WaitForEndOfFrame();
        int lastOneDecided=0;
        Flappy_Pooling pooling = Flappy_Pooling.instance;
        while(true)
        {
            if(!Flappy_Control.ended)
            {
                // sub is the speed capped at 3, minus slow motion, and the wait between rows is 4
                // - sub. At speed 1 a row comes every 3 seconds; at the cap, one comes every
                // second.
                float sub = speed;
                if(sub > 3)
                {
                    sub=3;
                }
                sub-=perkSlowMotion;
                int randomDecide=Random.Range(0,listOfObjects.Count);
                // A repeat of the last pattern is bumped to the next one and wraps to 0. With 3
                // patterns, a last pick of 2 and a draw of 2 gives 3, which wraps to 0.
                if(randomDecide == lastOneDecided)
                {
                    randomDecide++;
                }
                if(randomDecide >= listOfObjects.Count)
                {
                    randomDecide=0;
                }
                for(int i = 0;i<5;i++)
                {
                    int objectIndex = listOfObjects[randomDecide].objects[i];
                    if(objectIndex != 0)
                    {
                        if(objectIndex == 2)
                        {
                            // A quiz box is placed only while no wrong-answer blur is active and
                            // more than five rows have passed since the last one; otherwise that
                            // lane stays empty.
                            if(!wrongAnime && levelsSinceQuestion>5)
                            {
                                GameObject objPooled = pooling.GetPooledObject(objectIndex-1);
                                objPooled.SetActive(true);
                                // Lane i maps to y = -4 + 2i, so lanes 0 to 4 sit at -4, -2, 0, 2
                                // and 4, all appearing at x = 10.
                                objPooled.transform.position = new Vector3(10,-4+(2*i));
                                levelsSinceQuestion=0;
                            }
                        }
                        else
                        {
                            GameObject objPooled = pooling.GetPooledObject(objectIndex-1);
                            objPooled.SetActive(true);
                            objPooled.transform.position = new Vector3(10,-4+(2*i));
                        }
                    }
                }
                levelsSinceQuestion++;
                lastOneDecided=randomDecide;
                yield return new WaitForSeconds(4-sub);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
    public void EndFunction()
    {
        GameObject.Find("Score").GetComponent<Text>().text="You scored "+points+" points";
        // Coins are points / 80, truncated, plus one per coin object. For example, 170 points and
        // 2 right answers give 2 + 2 = 4.
        int coins=points/80;
        coins+=coinsObjs.Count;
        foreach(GameObject coin in coinsObjs)
        {
            // The coin objects are destroyed and the list is cleared, so the next run counts coins
            // from zero.
            Destroy(coin);
        }
        coinsObjs.Clear();
        AddCoinsToAPI(coins);
        Text txtCoins=GameObject.Find("CoinsWon").GetComponent<Text>();
        if(coins == 0)
        {
            txtCoins.text = "but received no coins...";
        }
        else if (coins == 1)
        {
            txtCoins.text="and received a coin!";
        }
        else
        txtCoins.text="and received "+coins+" coins!";
    }

    void AddCoinsToAPI(int coins)
    {
        // The coin grant runs as a coroutine on this component.
        StartCoroutine(APICustomize.instance.GiveCoins(coins));
    }

    /// <summary>
    /// After the reset, the spawn loop keeps running but idles, because ended stays true until the
    /// new player's first press. That press then starts a new point count.
    /// </summary>
    public void RestartLevel()
    {
        Destroy(objPlayerActive);
        speed=1;
        Flappy_Pooling.instance.SetAllInactive();
        Flappy_Questions.instance.SetQuestionList();
        StopPlayingBlurParticle();
        animeThis.SetTrigger("cutBlur");
        animeThis.SetBool("started",false);
        GameObject.Find("Canvas - Ending").GetComponent<Animator>().SetBool("end",false);
        points=0;
        GameObject.Find("Points").GetComponent<Text>().text="0";
        objPlayerActive = Instantiate(playerPrefab);
        objPlayerActive.transform.position = new Vector2(-6.5f,0);
    }
    public void AnswerQuestion(bool right)
    {
        if(right)
        {
            GetCoin();
        }
        else{
            // A wrong answer sets wrongAnime, which blocks quiz boxes until
            // StopPlayingBlurParticle clears it.
            animeThis.SetTrigger("blur");
            wrongAnime=true;
        }
    }

    public void GetCoin()
    {
        coinsObjs.Add(Instantiate(objCoin,GameObject.Find("Perks").transform));
    }

    public void StartPlayingblurParticle()
    {
        GameObject.Find("Particle Blur").GetComponent<ParticleSystem>().Play();
        // The 0.75 is added to the speed factor in Flappy_MoveObs, so obstacles move faster while
        // the blur plays.
        perkSpeed=0.75f;
    }

    public void StopPlayingBlurParticle()
    {
        GameObject.Find("Particle Blur").GetComponent<ParticleSystem>().Stop();
        perkSpeed=0;
        wrongAnime=false;
    }
}
