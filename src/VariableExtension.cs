using System;
using UnityEngine;

/// <summary>
/// Base of most scripts: shared inspector value types, and _continue, which keeps their coroutine loops running.
/// </summary>
public class VariableExtension : Photon.MonoBehaviour {

	public bool _continue = true;

	[Serializable]
	public struct Range {
		public float minimum;
		public float maximum;

		public Range(float min, float max) {
			minimum = min;
			maximum = max;
		}
	}

	[Serializable]
	public struct VecBool {
		public bool x, y, z;
	}

	[Serializable]
	public struct VecRange {
		public Range x, y, z;
	}

	[Serializable]
	public struct Count {
		public int minimum;
		public int maximum;
	}
}
