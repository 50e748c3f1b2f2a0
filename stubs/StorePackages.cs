// Small replacements for the store packages the scripts use, written from their callers: HWRWeaponSystem (damage,
// and a launcher that counts its rounds; no projectile is simulated), ThirdPersonCamera, bl_MiniMap (its target and
// icons), Fader (a screen fade, not drawn), HelicopterController (the engine force only; flight is not rebuilt) and
// GSF_GameController (the delay before a lost level is reported).
using UnityEngine;

namespace HWRWeaponSystem {
	public class DamageManager : MonoBehaviour {
		public int HP = 100;
		public bool dead;

		public void ApplyDamage(int damage) {
			HP -= damage;
			dead = HP <= 0;
		}
	}

	public class WeaponLauncher : MonoBehaviour {
		public int roundsFired;

		public void Shoot() => roundsFired++;
	}
}

namespace ThirdPersonCamera {
	public class CameraController : MonoBehaviour {
		public float desiredDistance;
		public Vector3 offsetVector;
	}
}

public class bl_MiniMap : MonoBehaviour {
	public GameObject m_Target;
}

public class bl_MiniMapItem : MonoBehaviour {
	public bool iconHidden;

	public void HideItem() => iconHidden = true;
}

public class Fader : MonoBehaviour {
	public static Fader Instance;
	public float alpha, seconds;

	void Awake() => Instance = this;
	public Fader FadeIn(float time) => Fade(1, time);
	public Fader Pause(float time) => Fade(alpha, time);
	public Fader FadeOut(float time) => Fade(0, time);

	Fader Fade(float to, float time) {
		alpha = to;
		seconds += time;
		return this;
	}
}

public class HelicopterController : MonoBehaviour {
	public float _engineForce;
}

public class GSF_GameController : MonoBehaviour {
	public float GameLooseDelay;
}
