/*
 * Holds serialized data for one interior: arrays of spot objects for each kind of decoration, some
 * with a list next to them, and an integer chance for each kind, each starting at 1. There is no
 * logic here, so what the chances mean depends on the code that reads them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Interiors : MonoBehaviour {
  [System.Serializable]
  public class InteriorDecorations {
    public GameObject[] largeCornerSpots;
    public GameObject[] toolSpots;
    /// <summary>
    /// A list beside an array, named like it, which can change size at runtime.
    /// </summary>
    public List<GameObject> toolSpots_dyn;
    public GameObject[] utensilSpots;
    public List<GameObject> utensilSpots_dyn;
    public GameObject[] medSpots;
    public List<GameObject> medSpots_dyn;
    public GameObject[] furnitureLongLowSpots;
    public GameObject[] furnitureSmallSpots;
    public List<GameObject> furnitureSmallSpots_dyn;
    public GameObject[] specialObjectSpots;
  }

  [SerializeField]
  public InteriorDecorations interiorDecorations = new InteriorDecorations ();

  public int noLargeCornerObjects_chance = 1;
  public int noMediumSizedObjects_chance = 1;

  public int noTools_chance = 1;
  public int noUtensils_chance = 1;
  public int noFurnitureLongLow_chance = 1;
  public int noFurnitureSmall_chance = 1;
  public int noSpecialObject_chance = 1;

}
