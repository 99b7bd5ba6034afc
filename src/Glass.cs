using UnityEngine;

/*
Mechanic Describe Summary:
This Glass allow us to break it using physics simulation (weak and can be broken by movement) or explode it with explosion script.

Designer Input:
Keep the default for Varibels: Break if Hit Treshold.
******************************

Major Tasks:
• Break the glass if the physics simulation that happen to the glass object.
• Break the glass if the Glass script receive Explode message.

Designer Input:
If your have a glass object who want to be break through some explosion, just add the script to the glass parent object.
Keep the variable default, and use * SendMessage("OnExplode"); send the message directly where your explode script are, and don't forget to add some "if"condition so it with not breaking the glass everytime there's some explosion nearby.
*/

[AddComponentMenu("Objects/Glass")]
public class Glass : MonoBehaviour
{
	public bool broken = false;
	public GameObject glass;
	public float hitthreshold = 1.0f;
	
	public void OnExplode()
	{	
		if(!broken)
			Break( true );
	}
	
	protected void OnCollisionEnter( Collision collision )
	{
		if(broken)
			return;
		
		float hitmag = collision.relativeVelocity.magnitude;
		
		print("glass hit "+hitmag);
		
		if(hitmag > hitthreshold)
			Break( false );
	}
	
	public void HideGlass()
	{
		if(glass && glass.GetComponent<Renderer>())
			glass.GetComponent<Renderer>().enabled = false; 
	}
	
	public void DestroyGlass()
	{
		if( !glass ) return;
		
		glass.transform.parent = null;
		Destroy( glass );
		glass = null;
	}
	
	void Break( bool noCollide )
	{
		ParticleEmitter[] emitters = GetComponentsInChildren<ParticleEmitter>();
		broken = true;
		foreach( ParticleEmitter emitter in emitters )
		{
			if( noCollide )
			{
				Component collider = emitter.GetComponent("WorldParticleCollider");
				if( collider )
					Destroy( collider );
			}
			
			emitter.transform.parent = null;
            emitter.emit = true;
		}
	}
	
}
