/*
 * Walks the player character to clicked points and keeps its sprites, facing and eyes in step. A
 * click on the playable area or on a game sign sets a new target and spawns a marker that lasts
 * one second. Any other click spawns a different marker and leaves the target as it was. A
 * coroutine triggers blinking at random intervals, and the HUD calls SetAnime to switch the eyes
 * between normal and happy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gamification_PlayerMove : MonoBehaviour {

    public static Gamification_PlayerMove instance;
    private Vector2 targetPosition = new Vector2(0,0);
    private bool front = true;
    private Animator animethis;
    public GameObject objModel, objModelCant;
    private SpriteRenderer ixnenoHead, ixnenoBody;
    public Sprite headFront, bodyFront, headBack, bodyBack;

    public Sprite eyesNormal, eyesHappy;

    private List<SpriteRenderer> ixnenoEyes = new List<SpriteRenderer>();
    private Transform objEyes;

    private void Awake()
    {
        instance = this;
        targetPosition = transform.position;
    }
    void Start()
    {
        animethis = GetComponent<Animator>();
        ixnenoHead = transform.Find("IxnenoHead").GetComponent<SpriteRenderer>();
        ixnenoBody = GetComponent<SpriteRenderer>();
        objEyes = transform.Find("IxnenoHead").Find("Eyes");
        ixnenoEyes.AddRange(objEyes.GetComponentsInChildren<SpriteRenderer>());

        StartCoroutine(Blink());
    }
    IEnumerator Blink()
    {
        while (true)
        {
            // Waits 2 to 3.9 seconds of unscaled time. The int Range(0,20) gives 0 to 19, and
            // dividing by 10 gives 0 to 1.9.
            yield return new WaitForSecondsRealtime(2+(Random.Range(0,20)/10f));
            animethis.SetTrigger("blink");
        }        
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (CheckClick())
            {
                // Casting to Vector2 drops z, so the target lies on the 2D plane.
                targetPosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GameObject marker = Instantiate(objModel);
                marker.transform.position = targetPosition;
                Destroy(marker, 1f);
                if (targetPosition.y > transform.position.y)
                {
                    ChangeSprites(1);                
                }
                else
                {
                    ChangeSprites(0);
                }
                animethis.SetBool("walking", true);
            }
            else
            {
                Vector3 posClick = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GameObject marker = Instantiate(objModelCant);
                marker.transform.position = new Vector3(posClick.x, posClick.y, 0);
                Destroy(marker, 1f);

            }

        }
        // Unity's Vector2 equality is approximate, and MoveTowards lands exactly on the target
        // once it is within one step, so this check ends the walk. While startgame is set, the
        // player turns to face the front on arrival.
        if(targetPosition == (Vector2)transform.position)
        {
            animethis.SetBool("walking", false);
            if (animethis.GetBool("startgame") == true)
            {
                ChangeSprites(0);
            }
        }
    }
    private bool CheckClick()
    {
        // A zero-length ray at the click point hits the 2D collider under it. Only a collider
        // named PlayableArea, or any object with a game sign component, accepts the click.
        RaycastHit2D hit2D = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        
        if (hit2D)
        {
            if(hit2D.collider.name == "PlayableArea" || hit2D.collider.GetComponent<Gamefication_GameSign>() != null)
            {               
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Direction 0 means front and 1 means back, and other values do nothing. The sprites are set
    /// every time, but thanks to the front flag the animator trigger and eye rotation fire only
    /// when the facing actually changes.
    /// </summary>
    private void ChangeSprites(int direction)
    {
        switch (direction)
        {
            case 0: //front
                ixnenoHead.sprite = headFront; ixnenoBody.sprite = bodyFront;
                if (front == false)
                {
                    animethis.SetTrigger("front"); front = true;
                    objEyes.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }
                break;
            case 1://back
                ixnenoHead.sprite = headBack; ixnenoBody.sprite = bodyBack; 
                if (front == true)
                {
                    animethis.SetTrigger("back"); front = false;
                    // Turns the eye sprites 90 degrees about Y, edge-on to the camera, while the
                    // back is shown.
                    objEyes.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
                }
                break;
        }
    }

    void FixedUpdate()
    {
        // Moves at most 0.1 units per physics step. At the default 50 steps a second, that is 5
        // units per second.
        transform.position = Vector2.MoveTowards(transform.position, targetPosition, 0.1f);
    }

    public void SetAnime(bool ready)
    {
        animethis.SetBool("startgame", ready);
        if (ready == true)
        {
            ChangeSprite(eyesHappy);
        }
        else
        {
            ChangeSprite(eyesNormal);
        }
    }
    public void ChangeSprite(Sprite spr)
    {
        foreach(SpriteRenderer eye in ixnenoEyes)
        {
            eye.sprite = spr;
        }
    }

}
