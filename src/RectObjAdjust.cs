/*
 * Scales and lowers each button by its horizontal distance from a shared centre. The instance with
 * talk set stores the x of CenterBtns in the static objCenter during Awake. Every frame, distances
 * 0 to 300 map to scale 1 to 0.6 and y from -5 to -40. For example, a distance of 150 gives scale
 * 0.8 and y -22.5. Beyond 300, buttons stay at scale 0.6 and y -40.
 */
using UnityEngine;

public class RectObjAdjust : MonoBehaviour
{
    public static Vector2 objCenter;

    RectTransform rect;

    public bool talk;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();

        if (talk)
        {
            objCenter = new Vector2(GameObject.Find("CenterBtns").transform.position.x, 0);
        }
    }

    public void AnimePressed()
    {
        GetComponent<Animator>().SetTrigger("Pressed");
    }

    void Update()
    {
        Vector2 thisPos = new Vector2(transform.position.x, 0);

        float distance = Vector2.Distance(thisPos, objCenter);

        if (distance > 300)
        {
            transform.localScale = new Vector3(.6f, .6f, 1f);
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -40);
        }
        else
        {
            float percentages = (distance / 300);
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -5 - (35 * percentages));

            float value = 1 - (.4f * percentages);

            transform.localScale = new Vector3(value, value, 1f);
        }
    }
}
