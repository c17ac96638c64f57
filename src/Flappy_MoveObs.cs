/*
 * Scrolls a pooled obstacle left at the shared spawner speed plus perk adjustments and spins it at
 * a rate picked on each enable. It deactivates the obstacle past x = -10 so the pool can reuse it.
 */
using UnityEngine;

public class Flappy_MoveObs : MonoBehaviour
{
    private float speedRotate=1;
    void Update()
    {
        transform.Translate(Vector3.left * (Flappy_Spawner.speed+Flappy_Spawner.perkSpeed-Flappy_Spawner.perkSlowMotion) * 2.5f * Time.deltaTime);
        transform.Rotate(new Vector3(0,0,25*speedRotate*Time.deltaTime));
        if(transform.position.x <= -10)
        {
            gameObject.SetActive(false);
        }
    }
    void OnEnable()
    {
        // A new rate is picked on every reuse, so one pooled object can spin either way, at up to
        // about 1.6 times the base rate.
        speedRotate=Random.Range(-1.5f,1.6f);
    }
}
