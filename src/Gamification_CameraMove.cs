using UnityEngine;

public class Gamification_CameraMove : MonoBehaviour
{
    public static Gamification_CameraMove instance;
    private Transform player; //Follow player in Down Camera = Works in Mobile and Desktop
    public Vector2 dif = new Vector2 (0, 0); //Difference between the player and camera centers in the map. The camera isn't exactly centralized because of the HUDs. 

    private void Awake()
    {
        instance = this; //Make this Class Accessible by others
        player = GameObject.Find("Player").transform; //Gets the player position
    }
    void FixedUpdate()
    {
        transform.position = Vector2.Lerp(transform.position, ((Vector2)player.position + dif), 0.05f); // Moves the camera through the map following the player
    }
}
