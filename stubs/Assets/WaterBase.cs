// Stand-in for the water asset's WaterBase script: it holds the water's shared material.
using UnityEngine;

public class WaterBase : MonoBehaviour {
	public Material sharedMaterial;
}
