/*
 * Runs level-specific gameplay for the object it sits on. Start sets up the scene based on
 * GameManager.Instance.CurrentLevel. Trigger callbacks then show the context action button or the
 * attack button, and UI calls to Action, UpdateParts and Attacking move the level's tasks forward.
 * Two pieces of state are shared: listeners on actionButton are added when entering Parking and
 * cleared on exit or in Action, and enemy is set and cleared by triggers and read by Attacking.
 * Start must run first, because it caches anim and actionButton.
 */
using UnityEngine;
using UnityEngine.UI;
using HWRWeaponSystem;

public class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Animator on this same object, cached in Start and driven by Attacking and NotAttacking.
    /// </summary>
    Animator anim;
    public GameObject ActionButton;
    /// <summary>
    /// Button component of ActionButton; its onClick listeners are added in OnTriggerEnter and
    /// removed in OnTriggerExit and Action.
    /// </summary>
    Button actionButton;
    public GameObject Environment;
    public GameObject Garage;
    [Header("Level 1 Variables")]
    public GameObject[] otherControls;
    public GameObject helicopter;
    public GameObject helicopterControls;
    public GameObject helicopterCamera;
    public GameObject rope;
    public GameObject robot;
    public GameObject robotCam;
    public GameObject dummyRobot;
    public GameObject terrain;
    public GameObject[] meshToOff;
    [Header("Level 2 Variables")]
    public GameObject[] upgrades;
    public GameObject[] flares;
    public GameObject upgradeControls;
    public GameObject robot2;
    [Header("Level 3 Variables")]
    public GameObject btnAttack;
    /// <summary>
    /// Enemy-tagged collider currently inside this trigger, or null; while null, Attacking only
    /// plays animations.
    /// </summary>
    GameObject enemy;
    void Start()
    {
        anim = GetComponent<Animator>();
        actionButton = ActionButton.GetComponent<Button>();
        Debug.Log("fegasga  : " + GameManager.Instance.CurrentLevel);
        // Levels outside 1 to 10 match no case and leave the scene exactly as placed.
        switch (GameManager.Instance.CurrentLevel)
        {
            case 1:
                helicopter.SetActive(true);
                robotCam.GetComponent<ThirdPersonCamera.CameraController>().desiredDistance = 4f;
                robotCam.GetComponent<ThirdPersonCamera.CameraController>().offsetVector.y = 3f;
                // The robot's skinned meshes start hidden in level 1; the PickRobot action turns
                // them back on.
                for(int i = 0; i < meshToOff.Length; i++)
                {
                    meshToOff[i].GetComponent<SkinnedMeshRenderer>().enabled = false ;
                }
                robot2.GetComponent<Transform>().localScale = new Vector3(0.25f, 0.25f, 0.25f);
                otherControls[0].SetActive(false);
                // The minimap follows robot2 until GetInHeli retargets it to the helicopter.
                FindObjectOfType<bl_MiniMap>().m_Target = robot2;
                break;
            case 2:
                helicopter.SetActive(false);
                robot.SetActive(false);
                Environment.SetActive(false);
                Garage.SetActive(true);
                // Deactivates every element of otherControls except the last. Element 2 is hidden
                // through its CanvasGroup instead, so it stays active but is invisible and takes
                // no clicks.
                for(int i=0; i < otherControls.Length - 1; i++)
                {
                    otherControls[i].SetActive(false);
                }
                otherControls[2].GetComponent<CanvasGroup>().alpha = 0;
                otherControls[2].GetComponent<CanvasGroup>().interactable = false;
                otherControls[2].GetComponent<CanvasGroup>().blocksRaycasts = false;
                // Upgrades start hidden, and UpdateParts reveals them one index at a time.
                for (int i = 0; i < upgrades.Length; i++)
                {
                    upgrades[i].SetActive(false);
                }
                for (int i = 0; i < flares.Length; i++)
                {
                    flares[i].SetActive(true);
                }
                // With its animator off and a linear drag of 50, robot2 barely moves under physics
                // in the garage.
                robot2.GetComponent<Animator>().enabled = false;
                robot2.GetComponent<Rigidbody>().drag = 50;
                robot2.GetComponent<Rigidbody>().angularDrag = 0;
                break;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                helicopter.SetActive(false);
                robot.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// The level 1 checks depend on this object's tag and name, so the same script reacts
    /// differently on the helicopter and on the robot. The Enemy check runs on every level.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        switch(GameManager.Instance.CurrentLevel)
        {
            case 1:
                if (other.CompareTag("Parking") && (this.CompareTag("Player") && this.gameObject.name == "HelicopterWithRope"))
                {
                    Debug.Log("inside parking");
                    other.GetComponent<bl_MiniMapItem>().HideItem();
                    ActionButton.SetActive(true);
                    // A listener is added on each entry, and clearing all listeners on exit or in
                    // Action keeps them from piling up across visits.
                    actionButton.onClick.AddListener(() => Action("PickRobot"));

                }
                if(other.gameObject.name == "FinishPoint")
                {
                    other.GetComponent<bl_MiniMapItem>().HideItem();
                    GameManager.Instance.TaskComplete();
                }
                if (other.CompareTag("Parking") && this.gameObject.name == "Robot")
                {
                    other.gameObject.GetComponent<bl_MiniMapItem>().HideItem();
                    ActionButton.SetActive(true);
                    actionButton.onClick.AddListener(() => Action("GetInHeli"));
                }
                break;
        }
        
        if (other.CompareTag("Enemy"))
        {
            enemy = other.gameObject;
            btnAttack.SetActive(true);
        }
        
    }

    /// <summary>
    /// Leaving any Parking trigger hides the action button and drops its listeners. Leaving an
    /// Enemy clears the target, so Attacking stops damaging it.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Parking"))
        {
            ActionButton.SetActive(false);
            actionButton.onClick.RemoveAllListeners();
        }
        if (other.CompareTag("Enemy"))
        {
            enemy = null;
            btnAttack.SetActive(false);
        }
    }

    public void Action(string action)
    {
        // Listeners are cleared first, so one click runs the action once. An unknown action string
        // only hides the button.
        actionButton.onClick.RemoveAllListeners();
        ActionButton.SetActive(false);
        switch(action)
        {
            case "PickRobot":
                terrain.layer = 10;
                Debug.Log("Inside the action");
                dummyRobot.SetActive(false);
                for (int i = 0; i < meshToOff.Length; i++)
                {
                    meshToOff[i].GetComponent<SkinnedMeshRenderer>().enabled = true;
                }
                meshToOff[0].GetComponent<Rigidbody>().drag = 1;
                // Chained fade of 0.5 s in, a 0.3 s pause and 0.5 s out, so 1.3 s in all.
                Fader.Instance.FadeIn(.5f).Pause(.3f).FadeOut(0.5f);
                rope.SetActive(true);
                robot.SetActive(true);
                GameManager.Instance.TaskComplete();
                break;
            case "GetInHeli":
                FindObjectOfType<bl_MiniMap>().m_Target = helicopter;
                robot2.SetActive(false);
                robotCam.SetActive(false);
                // Unlike level 2 setup, this hides every element including the last, then reveals
                // the helicopter controls through their CanvasGroup.
                for (int i = 0; i < otherControls.Length; i++)
                {
                    otherControls[i].SetActive(false);
                }
                helicopterControls.GetComponent<CanvasGroup>().alpha = 1;
                helicopterControls.GetComponent<CanvasGroup>().blocksRaycasts = true;
                helicopterControls.GetComponent<CanvasGroup>().interactable = true;
                helicopterCamera.SetActive(true);
                GameManager.Instance.TaskComplete();
                break;
        }
        Debug.Log("outside the action");
        actionButton.onClick.RemoveAllListeners();

    }

    /// <summary>
    /// i indexes upgrades, so a value outside the array throws before TaskComplete runs. Every
    /// valid call reports a task, even for an upgrade that is already shown.
    /// </summary>
    public void UpdateParts(int i)
    {
        upgrades[i].SetActive(true);
        GameManager.Instance.TaskComplete();
    }

    public void Attacking()
    {
        if(enemy != null)
        {
            // Each call deals 3 damage to the current enemy, if there is one.
            enemy.GetComponent<DamageManager>().ApplyDamage(3);
        }
        // Layer 1 is given full weight so the punch and kick triggers on that layer take effect.
        anim.SetLayerWeight(1, 1);
        // The integer Random.Range excludes its upper bound, so it returns 1, 2 or 3 and every
        // case is reachable; for example, 2 fires PunchLeft.
        switch (Random.Range(1, 4))
        {
            case 1:
                anim.SetTrigger("PunchRight");
                break;
            case 2:
                anim.SetTrigger("PunchLeft");
                break;
            case 3:
                anim.SetTrigger("KickLeft");
                break;

        }
        
    }

    public void NotAttacking()
    {
        anim.SetTrigger("Idle");
    }

}
