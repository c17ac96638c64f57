/*
 * A tappable virus that, when created, sets its lifetime from the current wave and starts a
 * countdown. A tap before the countdown ends kills it and scores through WhackManager. If the
 * countdown ends first, it costs health and dies with the other sprite and animation. Either way,
 * Death frees the slot in its parent WhackSpawner and destroys the object after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VirusBehaviour : MonoBehaviour, IPointerClickHandler
{
	public bool isAlive = true;

	private float timeToWait = 2f;

	private Animator anim;

	private bool killed = false;

	public Sprite dead, rs;

	private Coroutine deathLoop;

	public void Awake()
	{
		SetTimer();
	}

	public void SetTimer()
	{
		WhackSpawnManager wsp = WhackSpawnManager.instance;
		// Waves 0 to 5 give 2.5 seconds, 6 to 10 give 2 seconds, 11 to 20 give 1.5 seconds, and
		// anything above 20 gives 1 second.
		if (wsp.waveCount >= 0 && wsp.waveCount <= 5)
		{
			timeToWait = 2.5f;
		}
		else if (wsp.waveCount > 5 && wsp.waveCount <= 10)
		{
			timeToWait = 2f;
		}
		else if (wsp.waveCount > 10 && wsp.waveCount <= 20)
		{
			timeToWait = 1.5f;
		}
		else if (wsp.waveCount > 20)
		{
			timeToWait = 1f;
		}
		deathLoop = StartCoroutine(TakeHealth());
	}

	public void OnPointerClick(PointerEventData data)
	{
		// isAlive stops a second tap from scoring again during the half second before destruction.
		if (isAlive)
		{
			killed = true;
			Death();
			// Stopping the countdown keeps a tapped virus from also taking health.
			StopCoroutine(deathLoop);
			WhackManager.instance.AddPoint();
		}
	}

	public void Death()
	{
		if (!anim) anim = GetComponent<Animator>();
		isAlive = false;
		if (killed)
		{
			GetComponent<Image>().sprite = dead;
			anim.SetTrigger("Die");
		}
		else
		{
			GetComponent<Image>().sprite = rs;
			anim.SetTrigger("Rs");
		}
		Destroy(gameObject, 0.5f);
		transform.parent.GetComponent<WhackSpawner>().SpawnDied();
	}

	private IEnumerator TakeHealth()
	{
		yield return new WaitForSeconds(timeToWait);
		WhackManager.instance.RemoveHealth();
		Death();
	}
}
