/*
 * Deactivates its object when clicked and reports one completed task to the shared game manager.
 */
using UnityEngine;

public class ArmRotation : MonoBehaviour {
	public InputAxis MouseAxis=InputAxis.X;
	public RotationSelect RotationAlong;
	
	public float Speed=10f;
	public float Minimum=-21.45f;
	public float Maximum=21.45f;
	private float Rot;
	
	private Texture MainTex;
	public Texture TextureOnClick;
	private Material MainMat;
	
	public enum InputAxis {
		X,
		Y
	}

	public enum RotationSelect {
		RotateX = 0,
		RotateY = 1
	}



	public GamePlay gameplay;
	

	void Start(){

	}

	#region FSM Methods
	void OnMouseDown(){
		// Once the object is inactive it gets no further clicks, so each activation reports at
		// most one task.
		this.gameObject.SetActive (false);
		GameManager.Instance.TaskComplete();
	}
	
	#endregion
}
