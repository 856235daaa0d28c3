using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places environment objects (buildings and animals) on terrain vertices around the players' spawn
/// area (GenerateTerrain.InObjectArea), and files each under the tile it stands on.
/// </summary>
public class RandomObjectDistribution : MonoBehaviour {

	public List<GameObject> buildings;			// index 0 is the basic building
	public List<GameObject> animals;
	public bool atLeastOneBasicBuildingSeesPlayer;

	private int nextBuilding;

	public void PlaceNewObject(ETypes.EnvObjType type, ETypes.AddEnvObjBy addBy, int index) {
		List<GameObject> prefabs = type == ETypes.EnvObjType.building ? buildings : animals;
		int choice = index;
		if(addBy == ETypes.AddEnvObjBy.random) {
			choice = Random.Range(0, prefabs.Count);
		} else if(addBy == ETypes.AddEnvObjBy.increment) {	// only buildings are added in turn
			choice = nextBuilding++ % prefabs.Count;
		}

		GenerateTerrain terrain = GenerateTerrain.instance;
		int vertex;
		do {
			vertex = Random.Range(0, GenerateTerrain.vertices.Length);
		} while(!terrain.InObjectArea(vertex));

		GameObject newObject = Instantiate(prefabs[choice], GenerateTerrain.vertices[vertex], Quaternion.identity);
		int tile = terrain.TileOfVertex(vertex);
		GenerateTerrain.tileAttributes[tile].myObjects.Add(newObject);
		newObject.GetComponent<EnvironmentAsset>().myTileNum = tile;
	}
}
