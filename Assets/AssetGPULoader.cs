/*
 * Renders a given GameObject once into a private 32x32 render texture, from a camera placed half a
 * unit above it and looking at it, then deactivates the object. The texture lives from Awake to
 * OnDestroy.
 */
using UnityEngine;

public class AssetGPULoader : MonoBehaviour {
	public Camera activeCamera;
	RenderTexture _rt;
	// Use this for initialization
	void Awake () {
	_rt = new RenderTexture(32,32,24);
		_rt.Create();
		activeCamera.targetTexture = _rt;
	}
	
	void Start () {

	
	}
	void OnDestroy () {
		_rt.Release();
	}
	public void PreLoadObject(GameObject obj)
	{
		SnapshotObject(obj);

	}
	private void SnapshotObject(GameObject obj)
	{
		obj.SetActive(true);
		activeCamera.targetTexture = _rt;
		RenderTexture.active = _rt;
		Vector3 pos = obj.transform.position;
		pos += new Vector3(0.0f,0.5f,0.0f);
		activeCamera.transform.position = pos;
		activeCamera.transform.LookAt(obj.transform.position);
		
		
		
		activeCamera.Render();
		// Resetting the camera target and the active texture returns later rendering to the
		// screen.
		activeCamera.targetTexture = null;
		RenderTexture.active = null;
		obj.SetActive(false);
	}
	}
