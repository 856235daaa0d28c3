using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the ground grid and places the first objects. The host records Random.state before each step
/// (ground, objects, player placement); a joining client waits for those states from the host
/// (SendEnvironmentInfo) and repeats the steps from them, so both get the same world.
/// </summary>
public class GenerateTerrain : MonoBehaviour {

	public static GenerateTerrain instance;
	public static bool finishedGenerating;
	public static bool randomStateProvidedByServer;
	public static float centerX, centerZ;
	public static Vector3[] vertices;			// world positions of the grid's vertices, row by row along x
	public static TileAttributes[] tileAttributes;
	public static Random.State preTerrain, preObjectDistribution, prePlayerPlacement;

	[System.Serializable]
	public class TileAttributes {
		public List<GameObject> myObjects = new List<GameObject>();
	}

	public int xSize = 21;					// vertices along x
	public int zSize = 21;					// vertices along z
	public float vertexSpacing = 4f;
	public float maxHeight = 0.2f;
	public int tileSize = 7;				// vertices along one side of a tile
	public float spawnRadius = 6f;			// players spawn within this distance of the centre, objects outside it
	public float objectRadius = 12f;		// and objects within this one, in the players' gaze
	public int buildingCount = 6;
	public int animalCount = 3;

	void Awake() {
		instance = this;
	}

	void Start() {
		StartCoroutine(Generate());
	}

	IEnumerator Generate() {
		while(!PhotonNetwork.inRoom) {
			yield return null;
		}
		bool isHost = MultiplayerScript.createdRoom;
		while(!isHost && !randomStateProvidedByServer) {
			yield return null;
		}

		if(isHost) preTerrain = Random.state; else Random.state = preTerrain;
		BuildGround();

		if(isHost) preObjectDistribution = Random.state; else Random.state = preObjectDistribution;
		RandomObjectDistribution distribution = GetComponent<RandomObjectDistribution>();
		for(int i = 0; i < buildingCount; i++) {
			distribution.PlaceNewObject(ETypes.EnvObjType.building, ETypes.AddEnvObjBy.increment, 0);
		}
		for(int i = 0; i < animalCount; i++) {
			distribution.PlaceNewObject(ETypes.EnvObjType.animal, ETypes.AddEnvObjBy.random, 0);
		}

		// the player is placed by MultiplayerScript through PlayerSpawnPoint
		if(isHost) prePlayerPlacement = Random.state;
		finishedGenerating = true;
	}

	void BuildGround() {
		centerX = transform.position.x;
		centerZ = transform.position.z;
		vertices = new Vector3[xSize * zSize];
		for(int z = 0, i = 0; z < zSize; z++) {
			for(int x = 0; x < xSize; x++, i++) {
				vertices[i] = transform.position + new Vector3((x - (xSize - 1) / 2f) * vertexSpacing, Random.Range(0f, maxHeight), (z - (zSize - 1) / 2f) * vertexSpacing);
			}
		}

		tileAttributes = new TileAttributes[TilesAlong(xSize) * TilesAlong(zSize)];
		for(int t = 0; t < tileAttributes.Length; t++) {
			tileAttributes[t] = new TileAttributes();
		}

		// the ground's collider: its top lies at the grid's base height
		BoxCollider ground = gameObject.AddComponent<BoxCollider>();
		ground.center = new Vector3(0, -0.5f, 0);
		ground.size = new Vector3((xSize - 1) * vertexSpacing, 1, (zSize - 1) * vertexSpacing);
	}

	int TilesAlong(int size) {
		return (size + tileSize - 1) / tileSize;
	}

	public int TileOfVertex(int vertex) {
		return (vertex / xSize / tileSize) * TilesAlong(xSize) + (vertex % xSize) / tileSize;
	}

	public bool InObjectArea(int vertex) {
		float distance = new Vector2(vertices[vertex].x - centerX, vertices[vertex].z - centerZ).magnitude;
		return distance > spawnRadius && distance <= objectRadius;
	}

	public bool InSpawnArea(int vertex) {
		return new Vector2(vertices[vertex].x - centerX, vertices[vertex].z - centerZ).magnitude <= spawnRadius;
	}

	/// <summary>
	/// The local player's spawn spot, the same on every client: drawn from prePlayerPlacement, one draw per
	/// player number among the spawn area's vertices not drawn before. Random.state is left as it was.
	/// </summary>
	public Vector3 PlayerSpawnPoint() {
		Random.State current = Random.state;
		Random.state = prePlayerPlacement;
		List<int> spots = new List<int>();
		for(int i = 0; i < vertices.Length; i++) {
			if(InSpawnArea(i)) spots.Add(i);
		}
		int vertex = 0;
		for(int n = 0; n < PhotonNetwork.player.ID && spots.Count > 0; n++) {
			int k = Random.Range(0, spots.Count);
			vertex = spots[k];
			spots.RemoveAt(k);
		}
		Random.state = current;
		return vertices[vertex];
	}
}
