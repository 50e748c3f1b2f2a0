/*
 * Ends the game as lost when a Bus- or Helicopter-tagged collider enters this trigger, first
 * zeroing GameLooseDelay.
 */
using UnityEngine;

public class WaterGameLoose : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Bus") || other.CompareTag("Helicopter"))
        {
            FindObjectOfType<GSF_GameController>().GameLooseDelay = 0;
            GameManager.Instance.GameLoose(1);
        }
    }
}
