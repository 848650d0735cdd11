/*
 * Dialog child item that holds a mesh renderer and a texture; its lifecycle methods only defer to
 * the base class.
 */
using UnityEngine;

public class ScriptDialogMeshPlaneImage : ScriptDialogBaseChildItem {
	public MeshRenderer MeshPlane;
	public Texture2D image;
	
	protected override void Awake () {
		base.Awake ();
	}
	
	void OnEnable () {
		
	}
	
	public override void OnDisable () {
		base.OnDisable ();
	}
}
