using UnityEngine;

public class RemoteThirdPersonSmooth : MonoBehaviour {

	Vector3 position;
	Quaternion rotation;
	bool started = false;
	
	/// <summary>
	/// Only the position is applied to the transform. The rotation is kept in a field.
	/// </summary>
	public void SetTransform(Vector3 pos, Vector3 rot)
	{
		started = true;
		position = pos;
		rotation.eulerAngles = rot;
		transform.position = position;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing runs until SetTransform has been called once.
		if(started == false)
		{
			return;
		}
	}
	
}
