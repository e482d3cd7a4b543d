/*
 * Applies a stored z-axis rotation once, on the next Update, then disables itself.
 */
using UnityEngine;



public class FlatSprite : MonoBehaviour
{
	Quaternion rot = Quaternion.identity;

	// Update is called once per frame
	void Update ()
	{
		transform.rotation =  rot;
		
		this.enabled = false;
	}

	public void SetRotation( float rotation )
	{
		rot = Quaternion.identity * Quaternion.AngleAxis(rotation, Vector3.forward);
	}
}
