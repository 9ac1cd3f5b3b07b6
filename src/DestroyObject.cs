using System;
using UnityEngine;

/// <summary>
/// Destroys the object it is attached to once it is hit with an attack,
/// as well as pushes any pieces that break off if they have a Rigidbody component attached
/// </summary>
public class DestroyObject : MonoBehaviour
{
	public AudioClip destroySound;

	public float delay = 0f;
	public bool destroyChildren;
	public float pushChildAmount;

	private void Start()
	{
		// Children are copied first because after DetachChildren the child count is 0.
		Transform[] children = new Transform[transform.childCount];

		for(int i = 0; i < transform.childCount; i++)
			children[i] = transform.GetChild (i);

		if(!destroyChildren)
			transform.DetachChildren();

		foreach(Transform child in children)
		{
			Rigidbody childRB = child.GetComponent<Rigidbody>();
			
			if(childRB && pushChildAmount != 0)
			{
				Vector3 direction = child.position - transform.position;
				// Unnormalised, so a child 2 units away gets twice the force of one 1 unit away.
				childRB.AddForce(direction * pushChildAmount);
				childRB.AddTorque(UnityEngine.Random.insideUnitSphere);
			}
		}

		if(destroySound)
			AudioSource.PlayClipAtPoint(destroySound, transform.position);
		
		// Children that were not detached are destroyed along with it after the delay.
		Destroy(this.gameObject, delay);
	}
}
