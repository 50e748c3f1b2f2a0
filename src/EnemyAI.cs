/*
 * Drives an enemy each frame while its DamageManager says it is alive, using its distance to the
 * Player transform. Within Range it turns to face the player and fires its weapon. For some name
 * pairs it also aims the player's gun at itself. When it is 2 to 4 units beyond Range it walks
 * toward the player, and at other distances it stays still. The static field holds the first
 * instance to start.
 */
using UnityEngine;
using HWRWeaponSystem;

public class EnemyAI : MonoBehaviour {

	private float distance;
	public Transform Player;
	public GameObject Player_gun;
	public float Range;
	public WeaponLauncher Weapon;
	public DamageManager Damage;
	private Animator anim;
	static public EnemyAI player;
	private bool gun = false;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
		Damage = gameObject.GetComponent<DamageManager> ();
		// Later instances leave this unchanged.
		if (player == null) {
						player = this;
				}
	}
	
	// Update is called once per frame
	void Update () {
		if (!Damage.dead) {
			distance = Vector3.Distance (Player.position, this.transform.position);
			
			if (distance <= Range) {
				// A Robot player facing Robot_enemy leaves the player's gun unaimed.
				if (Player.name == "Robot" && gameObject.transform.name == "Robot_enemy") {
					;
				}
				
				
				else if (Player.name == "Robot" && gameObject.transform.name == "enemybike") {
					Player_gun.transform.LookAt(gameObject.transform);
				}
				
				
				else if (Player.name == "bike" && gameObject.transform.name == "Robot_enemy") {
					Player_gun.transform.LookAt(gameObject.transform);
				}
				
				else if (Player.name == "bike" && gameObject.transform.name == "enemybike") {
					Player_gun.transform.LookAt(gameObject.transform);
				}
				
				Vector3 relativepos = Player.position - this.transform.position;
				// Zeroing y keeps the turn a pure yaw.
				relativepos.y = 0;
				Quaternion rotation = Quaternion.LookRotation (relativepos);
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * 50);
				
				if (gameObject.transform.name == "Robot_enemy" || gameObject.transform.name == "enemybike") {
					if (gameObject.transform.name == "Robot_enemy")
						{ anim.SetBool ("walk", false); }
					Weapon.Shoot ();
				}
			}
			else if (distance>Range && (distance-Range>=2 && distance-Range<=4))
			{
				// Example: with Range 10, distances from 12 to 14 make it approach at 1.5 units
				// per second. Above 10 but below 12, or beyond 14, it does nothing.
				Vector3 relativepos = Player.position - this.transform.position;
				relativepos.y = 0;
				Quaternion rotation = Quaternion.LookRotation (relativepos);
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * 50);
				transform.position=Vector3.MoveTowards(transform.position,Player.position,1.5f*Time.deltaTime);
				if (gameObject.transform.name == "Robot_enemy") {
					anim.SetBool ("walk", true);
				}
			} 
		}
		
	}
}
