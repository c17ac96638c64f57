/*
 * A hold-to-confirm button: while it is pressed, FixedUpdate grows the fill by one per second and
 * copies it to the image's fillAmount. At full fill it loads scene 1 or 9, depending on
 * returnToMainMenu. Releasing drains the fill at the same rate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GiveUpBtnBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private float filledPc = 0.0f;
	private bool isHolding = false;
	public bool returnToMainMenu = false;

	public Image loadImg;

	public void Awake()
	{
		
	}

	public void FixedUpdate()
	{
		if (isHolding)
		{
			if (filledPc < 1.0f)
			{
				// From empty, about one second of holding fills the bar; inside FixedUpdate,
				// deltaTime is the fixed step.
				filledPc += Time.deltaTime;
			}
			else if (filledPc >= 1.0f)
			{
				if (returnToMainMenu)
				{
					SceneManager.LoadScene(1);
				}
				else SceneManager.LoadScene(9);
			}
		}
		else if (filledPc > 0f)
		{
			filledPc -= Time.deltaTime;
		}
		loadImg.fillAmount = filledPc;
	}

	public void OnPointerDown(PointerEventData data)
	{
		isHolding = true;
	}

	public void OnPointerUp(PointerEventData data)
	{
		isHolding = false;
	}
}
