/*
 * Records one rag-doll part's local position, rotation, scale and rigidbody constraints in Init so
 * Reset can restore them. Init must run before Reset, because Reset only puts back what Init
 * recorded. Both do nothing when obj is unset.
 */
using UnityEngine;

[System.Serializable]
public class RagDollParts {
	public GameObject obj;

	private Vector3 localPosition;
	private Quaternion localRotation;
	private Vector3 localScale;
	private RigidbodyConstraints constraints;

	public void Init () {
		if(obj == null) {
			return;
		}

		localPosition = obj.transform.localPosition;
		localRotation = obj.transform.localRotation;
		localScale = obj.transform.localScale;

		if(obj.rigidbody != null) {
			constraints = obj.rigidbody.constraints;
		}
	}
	
	public void Reset () {
		if(obj == null) {
			return;
		}

		obj.transform.localPosition = localPosition;
		obj.transform.localRotation = localRotation;
		obj.transform.localScale = localScale;
		
		if(obj.rigidbody != null) {
			obj.rigidbody.constraints = constraints;
		}
	}
}
