/*
 * A collider on layer 9 entering the trigger calls Death, which shows the fire object and, after
 * 0.1 seconds, reports a loss unless one is already recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class VehicleDestroy : MonoBehaviour
{
	public float Health = 100f;
	public GameObject Fire;
	public GameObject HealthObj;
	public Image HealthBar;
	public Animator DamageTrigger;
	bool Dead = false;

	public void Death()
	{

		if(Fire != null)
		{
			Fire.SetActive(true);
		}

		StartCoroutine(Loose());
	}

	void OnTriggerEnter(Collider other)
	{

		if (other.gameObject.layer == 9)
		{
			Dead = true;
			Death();
		}
	}
		
	IEnumerator Loose()
	{
		yield return new WaitForSeconds(0.1f);

		if(GameManager.Instance.GameStatus != "Loose")
		{
			GameManager.Instance.GameLoose(0);
		}

		// Removes only this component; the vehicle GameObject stays.
		Destroy(this);
	}
}
