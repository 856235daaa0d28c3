// The host's part of Unity: the scenes and prefabs that the editor would hold, built in code.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Game
{
	/// <summary>BuildSettings' inspector values for the next load of "proto" (Program sets them from BUILD_SETTINGS).</summary>
	public static bool Censored, ExhibitionMode, DebugTextFile;

	/// <summary>Registers the scenes, prefabs and art with the stand-in. Safe to call again after EngineHost.Reset.</summary>
	public static void Register()
	{
		EngineHost.RegisterScene("proto", BuildProto);
		EngineHost.RegisterScene("restart", BuildRestart);
		RegisterPrefabs();
	}

	static void BuildRestart()
	{
		Add<RestartMultiplayer>(Obj("RestartMultiplayer"));
	}

	// ---- builder helpers ----

	/// <summary>A new object (the stand-in wakes a scene's objects once its builder is done, as Unity's scene load does).</summary>
	static GameObject Obj(string name, Transform parent = null, string tag = null, Vector3? pos = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		if (!active) go.SetActive(false);
		if (tag != null) go.tag = tag;
		if (pos != null) go.transform.localPosition = pos.Value;
		return go;
	}

	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	/// <summary>Sets an inspector field by name, private [SerializeField] ones too, as the scene file would.</summary>
	static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>An object with a BoxCollider of that size.</summary>
	static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size, string tag = null)
	{
		GameObject go = Obj(name, parent, tag, pos);
		Add<BoxCollider>(go, b => b.size = size);
		return go;
	}

	/// <summary>A silent AudioSource (not played on awake unless asked).</summary>
	static AudioSource Audio(GameObject go, AudioClip clip = null, bool loop = false, bool playOnAwake = false) =>
		Add<AudioSource>(go, a => { a.clip = clip; a.loop = loop; a.playOnAwake = playOnAwake; });

	// Blank art: placeholders named as the project's assets would be.
	static AudioClip Clip(string name, float length = 1f) => new AudioClip(name, length);
	static AudioClip[] Clips(string name, int n, float length = 1f) => Many(n, i => Clip(name + i.ToString("00"), length));
	static Material Mat(string name) => new Material { name = name };
	static Texture Tex(string name) => new Texture { name = name };
	static Texture[] Texs(string name, int n) => Many(n, i => Tex(name + i.ToString("00")));
	static T[] Many<T>(int n, Func<int, T> make) { T[] a = new T[n]; for (int i = 0; i < n; i++) a[i] = make(i); return a; }

	/// <summary>A quad-like visible object: a MeshRenderer with a blank material.</summary>
	static MeshRenderer Quad(GameObject go, string material) => Add<MeshRenderer>(go, r => r.material = Mat(material));
}
