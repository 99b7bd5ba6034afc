/*
 * Spawns copies of ObjectToSpawn at this object's position and rotation, one every Interval
 * seconds, until NumObjects have been made.
 */
using UnityEngine;

public class SpawnObjects : MonoBehaviour
{
	public GameObject ObjectToSpawn;
	public float Interval;
	public float NumObjects;
	private float SpawnTimer;
	private int SpawnCounter;
	
	void Start()
	{
		// Starting at zero makes the first spawn happen on the first frame.
		SpawnTimer = 0;
		SpawnCounter = 0;
	}

	void Update ()
	{
		if (SpawnCounter < NumObjects)
		{
			SpawnTimer -= Time.deltaTime;
		
			if (SpawnTimer < 0)
			{
				Object.Instantiate(ObjectToSpawn, transform.position, transform.rotation);
				SpawnTimer = Interval;
				SpawnCounter++;
			}
		}
	}
}
