// Stand-in for the Unity engine, which can't run here: only the members these scripts call, with
// Unity's rules for waking scripts, copying objects and running coroutines, and no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Copies a GameObject with its components and children, points references inside the copy
		/// at the copies, and wakes it.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			// Only a GameObject can be copied in this stub; Unity also accepts a component and
			// copies its whole object.
			Copy(original as GameObject, map);
			Func<object, object> remap = value => value is Object o && map.ContainsKey(o) ? map[o] : value;
			foreach (var copy in map.Values) {
				for (var type = copy.GetType(); type != null; type = type.BaseType) {
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var value = field.GetValue(copy);
						if (value is IList list) {
							var copied = (IList) Activator.CreateInstance(value.GetType());
							foreach (var item in list) {
								copied.Add(remap(item));
							}
							field.SetValue(copy, copied);
						}
						else {
							field.SetValue(copy, remap(value));
						}
					}
				}
			}
			var root = (GameObject) map[original];
			root.transform.parentTransform = null;
			root.Wake();
			return (T) (Object) root;
		}

		static void Copy(GameObject go, Dictionary<Object, Object> map)
		{
			map[go] = (Object) go.MemberwiseClone();
			foreach (var component in go.components) {
				var copy = (Component) component.MemberwiseClone();
				if (copy is MonoBehaviour script) {
					script.awoken = script.started = false;
				}
				map[component] = copy;
			}
			foreach (Transform child in go.transform) {
				Copy(child.gameObject, map);
			}
		}

		/// <summary>
		/// Only detaches the object from its parent: no OnDestroy or OnDisable runs and the object
		/// stays usable, unlike Unity, which destroys it at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			(obj as GameObject)?.transform.SetParent(null);
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public Transform transform;

		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Deactivating runs no OnDisable here, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			var wasActive = activeSelf;
			activeSelf = value;
			if (value && !wasActive) {
				Wake();
			}
		}

		internal void Wake()
		{
			if (!activeInHierarchy) {
				return;
			}
			foreach (var script in components.OfType<MonoBehaviour>().ToList()) {
				script.Wake();
			}
			foreach (Transform child in transform) {
				if (child.gameObject.activeSelf) {
					child.gameObject.Wake();
				}
			}
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { name = name, gameObject = this };
			components.Add(component);
			if (component is MonoBehaviour script && activeInHierarchy) {
				script.Wake();
			}
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		List<Transform> children = new List<Transform>();

		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public int childCount => children.Count;

		public void SetParent(Transform newParent)
		{
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>A copy of the children, so they can be destroyed while iterating.</summary>
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Awake the first time, then OnEnable, then Start once.</summary>
		internal void Wake()
		{
			if (!awoken) {
				awoken = true;
				Call("Awake");
			}
			Call("OnEnable");
			// Start runs in the same call as OnEnable, whereas Unity runs it later, before the
			// object's first Update.
			if (!started) {
				started = true;
				Call("Start");
			}
		}

		void Call(string method)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		}

		/// <summary>Runs the routine to its end at once, stepping into nested routines.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext()) {
				if (routine.Current is IEnumerator nested) {
					StartCoroutine(nested);
				}
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one => new Vector3(1, 1, 1);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1, 1);

		public override string ToString()
		{
			return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	/// <summary>Only handed to ReadPixels, which has no pixels to read.</summary>
	public struct Rect
	{
		public Rect(float x, float y, float width, float height)
		{
		}
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public enum TextureFormat
	{
		RGB24
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>No renderer stands behind the stand-in, so there are no pixels to read.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>Kept in PlayerPrefs.json in the working directory, as Unity keeps them on disk.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, object>();
					if (File.Exists(FileName)) {
						foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName))) {
							prefs[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
						}
					}
				}
				return prefs;
			}
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue(key, out var value) && value is int number ? number : defaultValue;
		}

		public static string GetString(string key)
		{
			return Prefs.TryGetValue(key, out var value) && value is string text ? text : "";
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		static void Set(string key, object value)
		{
			Prefs[key] = value;
			// Each set writes the file at once; Unity writes on Save or at quit.
			File.WriteAllText(FileName, JsonSerializer.Serialize(Prefs));
		}
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, whereas Unity reports the platform the game runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Environment.MachineName;
		public static string deviceModel => RuntimeInformation.OSDescription;
	}

	/// <summary>A real HTTP GET, done when it is made; error is null on success.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();

		public string error;

		public WWW(string url)
		{
			try {
				// The request finishes before the constructor returns; Unity's WWW runs in the
				// background and is waited on by yielding it.
				client.GetAsync(url).Result.EnsureSuccessStatusCode();
			}
			catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}
	}

	public class WaitForEndOfFrame
	{
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text;
	}
}
