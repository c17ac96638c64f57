/*
 * Drives the player flier: its rigidbody is frozen until the first mouse press, then holding the
 * button pushes it up and tilts it, and a limit trigger ends the run. The static ended flag is
 * shared with Flappy_Spawner, whose point counter and spawn loop both check it. The run starts by
 * restoring physics and calling StartCountingPoints. It ends with EndFunction and a timeScale of
 * 0. Touching a quiz box hands control to Flappy_Questions.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Flappy_Control : MonoBehaviour
{

    /// <summary>
    /// Starts true, so the spawner's loops stay idle until the first press clears it.
    /// </summary>
    public static bool ended = true;
    bool started=false;
    Rigidbody2D thisRigidbody;
    ParticleSystem thisParticle;

    void Awake()
    {
        transform.rotation.Set(0,0,-45,0);
        StartCoroutine(WaitForStart());
    }

    void Start()
    {
        // Picks a random smoke prefab from the spawner's list and parents it to the flier, so the
        // effect follows it.
        thisParticle = Instantiate(Flappy_Spawner.instance.smokes[Random.Range(0,Flappy_Spawner.instance.smokes.Count)],transform).GetComponent<ParticleSystem>();
    }

    IEnumerator WaitForStart()
    {
        thisRigidbody = GetComponent<Rigidbody2D>();
        // The original constraints are saved so that physics can be restored once the wait ends.
        RigidbodyConstraints2D constraints2D=thisRigidbody.constraints;
        thisRigidbody.constraints=RigidbodyConstraints2D.FreezeAll ;
        // Polled once per frame, so the flier stays frozen in place until the button is held.
        while(!Input.GetMouseButton(0))
        {
            yield return new WaitForEndOfFrame();
        }
        thisRigidbody.constraints=constraints2D;
        GameObject.Find("Canvas - UI").GetComponent<Animator>().SetBool("started",true);
        started=true;
        ended=false;
        Flappy_Spawner.instance.StartCountingPoints();
    }

    void Update()
    {
        if(started)
        {
            if(Input.GetMouseButton(0))
            {
                // The force is scaled by deltaTime, so the lift per second stays about the same
                // across frame rates.
                thisRigidbody.AddForce(Vector2.up*2500*Time.deltaTime);
                // Holding tilts the flier up at 350 degrees per second while z is below 350, and
                // releasing tilts it down at 90 per second while z is above 265.
                if(transform.eulerAngles.z < 350)
                {
                    transform.Rotate(new Vector3(0,0,350*Time.deltaTime));
                }
            }
            else
            {
                if(transform.eulerAngles.z > 265)
                {
                    transform.Rotate(new Vector3(0,0,-90*Time.deltaTime));
                }
            }
            if(Input.GetMouseButtonDown(0))
            {
                thisParticle.Play();
            }
            if(Input.GetMouseButtonUp(0))
            {
                thisParticle.Stop();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Reaching a limit shows the ending screen, settles points and coins, and freezes time
        // until a retry restores it.
        if(collision.gameObject.tag=="FlappyLimit")
        {
            GameObject.Find("Canvas - Ending").GetComponent<Animator>().SetBool("end",true);
            Flappy_Spawner.instance.EndFunction();
            ended=true;
            Time.timeScale=0;
        }
        if(collision.gameObject.tag=="FlappyBox")
        {
            // The box is deactivated first, which returns it to the pool and stops it from
            // triggering a second time.
            collision.gameObject.SetActive(false);
            Flappy_Questions.instance.ShowQuestion();
        }
    }

}
