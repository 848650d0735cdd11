/*
 * Shows the current frame on this object's mesh by setting each new frame as the main texture of
 * its MeshRenderer's material.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class MeshAnimationPlayer : AnimationPlayer
{
	MeshRenderer _mr;

	protected override void Awake()
	{
		base.Awake();
		_mr = GetComponent<MeshRenderer>();
	}

	protected override void UpdateFrame()
	{
		base.UpdateFrame();
		if (_mr!=null)
		{
			_mr.material.mainTexture = _curTex;
		}
	}
}
