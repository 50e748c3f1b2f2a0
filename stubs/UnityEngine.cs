// Stand-in for the Unity engine's UnityEngine and UnityEngine.UI namespaces (the engine is not rebuilt): only the
// members that src/ and example/ call. Rendering, physics, audio and animation are not simulated; their components
// keep what the scripts set. StartCoroutine runs a routine through at once: WaitForSeconds does not block.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// A GameObject passed here is ignored, and a component is removed at once, whereas Unity
		/// destroys either kind after the current frame's updates.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is Component component)
				component.gameObject.components.Remove(component);
		}

		public static T FindObjectOfType<T>() where T : Object {
			return GameObject.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public sealed class GameObject : Object {
		// The loaded scene; the host clears it to load an empty scene.
		public static readonly List<GameObject> scene = new List<GameObject>();
		public readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			scene.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;
		public bool CompareTag(string tag) => this.tag == tag;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// A method that no enabled script has is skipped silently here, whereas Unity's
		/// SendMessage by default logs an error when it finds no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().Where(s => s.enabled).ToArray()) {
				MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public bool CompareTag(string tag) => gameObject.CompareTag(tag);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) {
			while (routine.MoveNext()) { }
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;

		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 way = target - current;
			float k = maxDistanceDelta / way.magnitude;
			return k >= 1 || float.IsNaN(k) ? target : new Vector3(current.x + way.x * k, current.y + way.y * k, current.z + way.z * k);
		}

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		// Yaw about y, then pitch about x (a positive pitch looks down), no roll.
		public static Quaternion LookRotation(Vector3 forward) {
			float yaw = MathF.Atan2(forward.x, forward.z) / 2;
			float pitch = -MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)) / 2;
			return new Quaternion(MathF.Cos(yaw) * MathF.Sin(pitch), MathF.Sin(yaw) * MathF.Cos(pitch), -MathF.Sin(yaw) * MathF.Sin(pitch), MathF.Cos(yaw) * MathF.Cos(pitch));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float sign = dot < 0 ? -1 : 1;
			float angle = MathF.Acos(Math.Min(dot * sign, 1));
			float ka = 1 - t, kb = t;
			if (angle > 1e-4f) {
				ka = MathF.Sin(ka * angle) / MathF.Sin(angle);
				kb = MathF.Sin(kb * angle) / MathF.Sin(angle);
			}
			kb *= sign;
			return new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
		}

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
	}

	public static class Time {
		/// <summary>
		/// A writable field here that the host sets (Load uses 1/60), whereas in Unity it is a
		/// read-only property the engine sets each frame.
		/// </summary>
		public static float deltaTime;
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public static class Debug {
		/// <summary>
		/// Writes to standard output instead of the Unity console, which is how the host and the
		/// tests see the level-failure lines.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class WaitForSeconds {
		public WaitForSeconds(float seconds) { }
	}

	public class Texture : Object { }
	public class Material : Object { }
	public class Collider : Component { }
	public class SkinnedMeshRenderer : Behaviour { }

	public class Rigidbody : Component {
		public float drag, angularDrag;
	}

	public class CanvasGroup : Behaviour {
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}

	public class AudioSource : Behaviour {
		public float volume = 1, pitch = 1;
	}

	public class Animator : Behaviour {
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		public string lastTrigger;

		public void SetBool(string name, bool value) => bools[name] = value;
		public void SetTrigger(string name) => lastTrigger = name;
		public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
	}
}

namespace UnityEngine.UI {
	public class Button : Behaviour {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent {
			readonly List<Action> listeners = new List<Action>();

			public void AddListener(Action call) => listeners.Add(call);
			public void RemoveAllListeners() => listeners.Clear();

			public void Invoke() {
				foreach (Action call in listeners.ToArray())
					call();
			}

			public override string ToString() => listeners.Count + " listeners";
		}
	}

	public class Image : Behaviour { }
}
