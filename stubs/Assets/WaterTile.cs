// Stand-in for the water asset's WaterTile script: it marks a tile of the water surface.
using UnityEngine;

public class WaterTile : MonoBehaviour {
}
