using UnityEngine;
using UnityEngine.UI;

public class SliderCol : MonoBehaviour
{
    private Slider slider;
    public float add;
    // Start is called before the first frame update
    void Start()
    {
       slider = GetComponentInParent<Slider>(); 
    }

    private void OnMouseDown() {
        slider.value += add;
    }
}
