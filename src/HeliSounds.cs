/*
 * Sets engine audio from the parent helicopter's engine force: each frame, volume equals
 * _engineForce and pitch sits 0.1 above it.
 */
using UnityEngine;

public class HeliSounds : MonoBehaviour
{

    // Reference for heli
    private float _heliEngineForceValue;
    private GameObject _heli;

    private void Awake()
    {
        // This object must be a child of the helicopter, since the parent must carry
        // HelicopterController.
        _heli = transform.parent.gameObject;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _heliEngineForceValue = _heli.GetComponent<HelicopterController>()._engineForce;
        if (_heliEngineForceValue < .4f)
        {
            gameObject.GetComponent<AudioSource>().volume = _heliEngineForceValue;
        }
        else
        {
            gameObject.GetComponent<AudioSource>().volume = _heliEngineForceValue;
        }
        // For example, an engine force of 0.5 gives a pitch of 0.6.
        gameObject.GetComponent<AudioSource>().pitch = 0.1f + _heliEngineForceValue;
    }
}
