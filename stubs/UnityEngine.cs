// Stand-in for the Unity engine, which can't run here: only the members the game's scripts and the
// host call, plain. What a player would see or hear is printed. Engine is the host's side: the
// scene's objects, the frames and the loading of scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public Type m_type;

		public RequireComponent(Type type){
			m_type = type;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b){
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b){
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString(){
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v){
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public class Object
	{
		private string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		/// <summary>
		/// Clones the object, its components and its children; fields that point into the original's
		/// hierarchy point into the clone's.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			// Only a GameObject can be cloned here, and a component passed in fails the cast;
			// Unity would clone its game object and return the copied component.
			GameObject clone = ((GameObject)original).Clone(null, map);
			foreach(Object copy in map.Values){
				if(copy is MonoBehaviour){
					foreach(FieldInfo field in copy.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)){
						object value = field.GetValue(copy);
						if(value is Object && map.ContainsKey((Object)value)){
							field.SetValue(copy, map[(Object)value]);
						}
					}
				}
			}
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
		/// in the project.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> m_components = new List<Component>();
		private bool m_active = true;

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.m_objects.Add(this);
		}

		public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only the flag changes here, whereas Unity also calls OnDisable or OnEnable on the
		/// object's behaviours.
		/// </summary>
		public void SetActive(bool value){
			m_active = value;
		}

		public T AddComponent<T>() where T : Component {
			Type type = typeof(T);
			foreach(RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)){
				if(m_components.Find(c => required.m_type.IsInstanceOfType(c)) == null){
					Add((Component)Activator.CreateInstance(required.m_type));
				}
			}
			return (T)Add((Component)Activator.CreateInstance(type));
		}

		private Component Add(Component component){
			component.gameObject = this;
			m_components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return (T)m_components.Find(c => c is T);
		}

		/// <summary>
		/// An undefined tag gives an empty array here, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag){
			return Engine.m_objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag){
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length == 0 ? null : found[0];
		}

		internal GameObject Clone(Transform parent, Dictionary<Object, Object> map){
			GameObject go = new GameObject(name);
			go.tag = tag;
			go.m_active = m_active;
			go.transform.parent = parent;
			go.transform.m_localPosition = transform.m_localPosition;
			map[transform] = go.transform;
			foreach(Component component in m_components){
				if(component != transform){
					map[component] = go.Add(component.Copy());
				}
			}
			foreach(Transform child in transform.m_children){
				child.gameObject.Clone(go.transform, map);
			}
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy(){
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component
	{
		internal List<KeyValuePair<float, string>> m_invokes = new List<KeyValuePair<float, string>>();
		internal bool m_bAwake;
		internal bool m_bStarted;

		public void Invoke(string methodName, float time){
			m_invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName));
		}

		internal override Component Copy(){
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.m_invokes = new List<KeyValuePair<float, string>>();
			copy.m_bAwake = false;
			copy.m_bStarted = false;
			return copy;
		}
	}

	/// <summary>
	/// The position is kept relative to the parent, so children ride along when the parent moves.
	/// </summary>
	public class Transform : Component
	{
		public Quaternion rotation = Quaternion.identity;
		internal Vector3 m_localPosition;
		internal List<Transform> m_children = new List<Transform>();
		private Transform m_parent;

		public Vector3 position {
			// Rotation and scale play no part here, unlike Unity's transform.
			get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
			set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Transform parent {
			get { return m_parent; }
			// The local position is kept, so the world position moves with the new parent; Unity's
			// parent setter keeps the world position instead.
			set {
				if(m_parent != null){
					m_parent.m_children.Remove(this);
				}
				m_parent = value;
				if(value != null){
					value.m_children.Add(this);
				}
			}
		}
	}

	/// <summary>
	/// Orthographic, looking along +z; the rotation is not used.
	/// </summary>
	public class Camera : Component
	{
		/// <summary>
		/// Fixed at 800 by 480 here, while Unity reads these from the screen and does not let them
		/// be set.
		/// </summary>
		public int pixelWidth = 800;
		public int pixelHeight = 480;
		public float orthographicSize = 5;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position){
			float unit = 2 * orthographicSize / pixelHeight;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x - pixelWidth / 2f) * unit, centre.y + (position.y - pixelHeight / 2f) * unit, centre.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position){
			float unit = 2 * orthographicSize / pixelHeight;
			Vector3 centre = transform.position;
			return new Vector3((position.x - centre.x) / unit + pixelWidth / 2f, (position.y - centre.y) / unit + pixelHeight / 2f, position.z - centre.z);
		}

		public Ray ScreenPointToRay(Vector3 position){
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction){
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	/// <summary>
	/// A box of the given size centred on the object.
	/// </summary>
	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);

		/// <summary>
		/// Where the ray enters the box, or -1 when it misses.
		/// </summary>
		internal float Distance(Ray ray){
			float enter = 0, exit = float.MaxValue;
			Vector3 centre = transform.position;
			if(Slab(ray.origin.x, ray.direction.x, centre.x, size.x, ref enter, ref exit)
				&& Slab(ray.origin.y, ray.direction.y, centre.y, size.y, ref enter, ref exit)
				&& Slab(ray.origin.z, ray.direction.z, centre.z, size.z, ref enter, ref exit)){
				// A ray starting inside the box hits it at distance 0 here, while Unity's raycast
				// skips colliders that contain its origin.
				return enter;
			}
			return -1;
		}

		private static bool Slab(float origin, float direction, float centre, float size, ref float enter, ref float exit){
			if(direction == 0){
				return Math.Abs(origin - centre) <= size / 2;
			}
			float a = (centre - size / 2 - origin) / direction, b = (centre + size / 2 - origin) / direction;
			enter = Math.Max(enter, Math.Min(a, b));
			exit = Math.Min(exit, Math.Max(a, b));
			return enter <= exit;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance){
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach(GameObject go in Engine.m_objects){
				BoxCollider box = go.GetComponent<BoxCollider>();
				float distance = (box == null || !go.activeInHierarchy) ? -1 : box.Distance(ray);
				if(distance >= 0 && distance <= nearest){
					nearest = distance;
					hitInfo.transform = go.transform;
				}
			}
			return hitInfo.transform != null;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;

		public void Play(){
			Console.WriteLine("played: " + clip.name);
		}

		public void Stop(){
			Console.WriteLine("stopped: " + clip.name);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position){
			Console.WriteLine("played: " + clip.name);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>
		/// Reads Resources/path.txt beside the program; null when there is none.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance){
			// The type argument is ignored and only a .txt file becomes a TextAsset, whereas Unity
			// returns only an asset of the requested type.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
		}
	}

	public static class Debug
	{
		public static void Log(object message){
			Console.WriteLine(message);
		}

		public static void LogError(object message){
			Console.WriteLine("Error: " + message);
		}
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android, WP8Player }

	public enum TouchPhase { Began, Ended, Canceled }

	public enum KeyCode { None, Escape, Menu }

	public static class Application
	{
		public static int targetFrameRate;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName;
		internal static string m_levelToLoad;

		/// <summary>
		/// The working directory here, where Unity gives a per-application data folder.
		/// </summary>
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }

		/// <summary>
		/// The scene is replaced at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name){
			m_levelToLoad = name;
		}

		public static void OpenURL(string url){
			Console.WriteLine("URL opened: " + url);
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>
	/// The host sets the fields for one frame; Engine.Frame clears them after it.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool m_bMouseDown;
		public static bool m_bMouseUp;
		public static KeyCode m_key;
		public static List<Touch> m_touches = new List<Touch>();

		public static int touchCount { get { return m_touches.Count; } }

		public static Touch GetTouch(int index){
			return m_touches[index];
		}

		/// <summary>
		/// Only button 0 is tracked, so other buttons always read false here, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button){
			return button == 0 && m_bMouseDown;
		}

		public static bool GetMouseButtonUp(int button){
			return button == 0 && m_bMouseUp;
		}

		public static bool GetKeyDown(KeyCode key){
			return key == m_key;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 1/60 s here; in Unity, deltaTime is measured each frame.
		/// </summary>
		public static float deltaTime = 1f / 60;
		public static float time;
	}

	public static class Engine
	{
		public static List<GameObject> m_objects = new List<GameObject>();
		public static Action<string> m_buildScene;

		/// <summary>
		/// Takes an object and its children out of the scene, as a prefab is kept.
		/// </summary>
		public static GameObject Prefab(GameObject go){
			m_objects.Remove(go);
			foreach(Transform child in go.transform.m_children){
				Prefab(child.gameObject);
			}
			return go;
		}

		public static void LoadScene(string name){
			Send("OnDisable");
			m_objects.Clear();
			Application.loadedLevelName = name;
			Console.WriteLine("scene loaded: " + name);
			m_buildScene(name);
		}

		/// <summary>
		/// Awake then Start on new behaviours, Update, LateUpdate, due Invoke calls, then a scene
		/// that LoadLevel asked for.
		/// </summary>
		public static void Frame(){
			foreach(MonoBehaviour behaviour in Behaviours()){
				// Awake waits for the next Frame here, while Unity calls it as soon as an active
				// object is created or a component is added.
				if(!behaviour.m_bAwake){
					behaviour.m_bAwake = true;
					Call(behaviour, "Awake");
				}
			}
			foreach(MonoBehaviour behaviour in Behaviours()){
				if(!behaviour.m_bStarted){
					behaviour.m_bStarted = true;
					Call(behaviour, "Start");
				}
			}
			List<MonoBehaviour> started = Behaviours().FindAll(b => b.m_bStarted);
			foreach(string method in new string[] { "Update", "LateUpdate" }){
				foreach(MonoBehaviour behaviour in started){
					if(behaviour.gameObject.activeInHierarchy){
						Call(behaviour, method);
					}
				}
			}
			Time.time += Time.deltaTime;
			foreach(MonoBehaviour behaviour in started){
				foreach(KeyValuePair<float, string> due in behaviour.m_invokes.FindAll(i => i.Key <= Time.time)){
					behaviour.m_invokes.Remove(due);
					Call(behaviour, due.Value);
				}
			}
			Input.m_bMouseDown = Input.m_bMouseUp = false;
			Input.m_key = KeyCode.None;
			Input.m_touches.Clear();
			string level = Application.m_levelToLoad;
			Application.m_levelToLoad = null;
			if(level != null){
				LoadScene(level);
			}
		}

		/// <summary>
		/// Calls the method on every active behaviour that has it and returns what the non-void ones
		/// returned.
		/// </summary>
		public static List<object> Send(string method){
			List<object> results = new List<object>();
			foreach(MonoBehaviour behaviour in Behaviours()){
				MethodInfo info = Find(behaviour, method);
				if(info != null){
					object result = info.Invoke(behaviour, null);
					if(info.ReturnType != typeof(void)){
						results.Add(result);
					}
				}
			}
			return results;
		}

		private static MethodInfo Find(MonoBehaviour behaviour, string method){
			return behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
		}

		private static void Call(MonoBehaviour behaviour, string method){
			MethodInfo info = Find(behaviour, method);
			if(info != null){
				info.Invoke(behaviour, null);
			}
		}

		private static List<MonoBehaviour> Behaviours(){
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach(GameObject go in m_objects.FindAll(o => o.activeInHierarchy)){
				foreach(Component component in go.m_components){
					if(component is MonoBehaviour){
						behaviours.Add((MonoBehaviour)component);
					}
				}
			}
			return behaviours;
		}
	}
}
