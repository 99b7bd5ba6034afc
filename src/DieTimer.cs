/*
 * Destroys its game object once more than SecondsToDie seconds have passed since Start.
 */
using UnityEngine;

public class DieTimer : MonoBehaviour
{
	public float SecondsToDie = 10.0f;
	private float	m_fTimer;
	
	void Start()
	{
		m_fTimer = 0;
	}
	
	void Update()
	{
		m_fTimer += Time.deltaTime;

		if (m_fTimer > SecondsToDie)
			Destroy(gameObject);
	}
}
