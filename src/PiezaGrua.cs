/*
 * Keeps a crane piece's Rigidbody, taking the object's own when none is assigned.
 */
using UnityEngine;

public class PiezaGrua : MonoBehaviour
{
	public Rigidbody mRigidBody;

	void Start()
	{
		if (mRigidBody == null)
		{
			mRigidBody = GetComponent<Rigidbody>();
		}
	}
}
