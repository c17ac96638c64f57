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
		if (this.isHolding)
		{
			if (this.filledPc < 1.0f)
			{
				// From empty, about one second of holding fills the bar; inside FixedUpdate,
				// deltaTime is the fixed step.
				this.filledPc += Time.deltaTime * 1f;
			}
			else if (this.filledPc >= 1.0f)
			{
				if (this.returnToMainMenu)
				{
					SceneManager.LoadScene(1);
				}
				else SceneManager.LoadScene(9);
			}
		}
		else if (this.filledPc > 0f)
		{
			this.filledPc -= Time.deltaTime * 1f;
		}
		this.loadImg.fillAmount = this.filledPc;
	}

	public void OnPointerDown(PointerEventData data)
	{
		this.isHolding = true;
	}

	public void OnPointerUp(PointerEventData data)
	{
		this.isHolding = false;
	}
}
