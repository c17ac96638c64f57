/*
 * Moves the minimap camera 5% of the remaining way toward the player plus dif on each physics
 * step. The Vector2 assignment also sets z to 0.
 */
using UnityEngine;

public class Gamification_MinimapCamera : MonoBehaviour {

    private Transform player;
    public Vector2 dif = new Vector2(0, 0);
    private void Awake()
    {
        player = GameObject.Find("Player").transform;
    }
    void FixedUpdate()
    {
        transform.position = Vector2.Lerp(transform.position, ((Vector2)player.position + dif), 0.05f);
    }
}
