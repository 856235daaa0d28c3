// Stand-in for the Unity engine (UnityEngine): the object and component model.
// SKELETON: signatures agreed between the stand-in's parts; bodies are filled in by the core's owner.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        public static implicit operator bool(Object o) => o != null;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public static T Instantiate<T>(T original) where T : Object => original;
        public static T Instantiate<T>(T original, Transform parent) where T : Object => original;
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => original;
        public static void Destroy(Object obj) { }
        public static void Destroy(Object obj, float t) { }
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object => null;
        public static T[] FindObjectsOfType<T>() where T : Object => new T[0];
    }

    public class GameObject : Object
    {
        public GameObject() { }
        public GameObject(string name) { this.name = name; }
        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; }
        public int layer { get; set; }
        public bool activeSelf { get; }
        public bool activeInHierarchy { get; }
        public void SetActive(bool value) { }
        public T GetComponent<T>() => default;
        public T[] GetComponents<T>() => new T[0];
        public T GetComponentInChildren<T>() => default;
        public T[] GetComponentsInChildren<T>() => new T[0];
        public T AddComponent<T>() where T : Component => null;
        public Component AddComponent(Type t) => null;
        public bool CompareTag(string tag) => this.tag == tag;
        public void SendMessage(string methodName) { }
        public void SendMessage(string methodName, object value) { }
        public static GameObject Find(string name) => null;
        public static GameObject FindGameObjectWithTag(string tag) => null;
        public static GameObject FindWithTag(string tag) => null;
        public static GameObject[] FindGameObjectsWithTag(string tag) => new GameObject[0];
    }

    public class Component : Object
    {
        public GameObject gameObject { get; }
        public Transform transform { get; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => null;
        public void StopCoroutine(IEnumerator routine) { }
        public void StopCoroutine(Coroutine routine) { }
        public void StopAllCoroutines() { }
        public void Invoke(string methodName, float time) { }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { }
        public void CancelInvoke() { }
        public void CancelInvoke(string methodName) { }
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Coroutine { }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { } }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 eulerAngles { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; }
        public Vector3 forward { get; set; }
        public Transform parent { get; set; }
        public int childCount => 0;
        public Transform GetChild(int index) => null;
        public void SetParent(Transform parent) { }
        public void SetParent(Transform parent, bool worldPositionStays) { }
        public Transform Find(string name) => null;
        public void Translate(Vector3 translation) { }
        public void Translate(Vector3 translation, Space relativeTo) { }
        public void Translate(Vector3 translation, Transform relativeTo) { }
        public void Translate(float x, float y, float z) { }
        public void Rotate(Vector3 eulers) { }
        public void Rotate(Vector3 eulers, Space relativeTo) { }
        public void Rotate(float x, float y, float z) { }
        public void Rotate(float x, float y, float z, Space relativeTo) { }
        public void LookAt(Transform target) { }
        public void LookAt(Vector3 worldPosition) { }
        public Vector3 TransformDirection(Vector3 direction) => direction;
        public IEnumerator GetEnumerator() { yield break; }
    }

    public enum Space { World, Self }

    /// <summary>What the host (example/) and the tests use to play Unity's part. Not a Unity API.</summary>
    public static class EngineHost
    {
        /// <summary>Registers a scene builder: LoadScene(name) destroys the scene (except DontDestroyOnLoad) and calls it.</summary>
        public static void RegisterScene(string name, Action build) { }
        /// <summary>Makes an inactive-in-scene prefab root (its scripts never run) registered for Resources.Load and PhotonNetwork.Instantiate under that name.</summary>
        public static GameObject CreatePrefab(string name) => null;
        /// <summary>Registers any asset (prefab, clip, material) for Resources.Load.</summary>
        public static void RegisterResource(string name, Object asset) { }
        /// <summary>Runs one fixed-step frame (1/60 s).</summary>
        public static void Frame() { }
        /// <summary>Runs frames until game time has advanced by that many seconds.</summary>
        public static void Run(float seconds) { }
        /// <summary>Sets the keys held from the next frame on (GetKeyDown/Up are derived from the change).</summary>
        public static void SetHeldKeys(IEnumerable<KeyCode> keys) { }
        /// <summary>Calls a message (e.g. a Photon callback) on every enabled behaviour of every active object.</summary>
        public static void BroadcastAll(string methodName, params object[] args) { }
        /// <summary>Destroys every object, resets time, input and registries (tests).</summary>
        public static void Reset() { }
    }
}
