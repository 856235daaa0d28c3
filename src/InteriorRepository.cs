/*
 * Holds prefab lists assigned in the inspector, one per kind of interior decoration. They are
 * grouped in a serializable nested class, so Unity stores them as one object.
 */
using UnityEngine;

public class InteriorRepository : MonoBehaviour {
  [System.Serializable]
  public class InteriorDecorations {
    public GameObject[] largeCornerObjects;
    public GameObject[] tools;
    public GameObject[] utensils;
    public GameObject[] mediumObjects;
    public GameObject[] furnitureLongLow;
    public GameObject[] furnitureSmall;
    public GameObject[] specialOneOff;
  }

  [SerializeField]
  public InteriorDecorations interiorDecorationBox = new InteriorDecorations ();
}
