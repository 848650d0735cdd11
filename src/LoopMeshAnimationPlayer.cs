/*
 * Scrolls the main texture of each material on the parent object's MeshRenderer every frame, with
 * animationSpeed[i] giving the offset change per second for material i. Offsets wrap with % 1, so
 * a speed of 0.25 completes one cycle every 4 seconds; a negative speed keeps the offset between
 * -1 and 0. A missing renderer makes Update hide the object.
 */
using UnityEngine;

public class LoopMeshAnimationPlayer : ScriptCondtionalEntityBase
{

	protected MeshRenderer _mr;
	public Vector2[] animationSpeed = { new Vector2(0.25f,0)};

	protected override void Awake()
	{
		base.Awake();
		_mr = transform.parent.gameObject.GetComponent<MeshRenderer>();
	}

	public override bool EnableElement(bool bEnable)
	{
		ObjectActivationUtils.SetActive(gameObject, bEnable);
		return true;
	}

	protected override void Update()
	{
		if (PhantomActive)
			return;
		if (_mr==null)
		{
			EnableElement(false);
			return;
		}
		// Only materials with a matching speed entry move; extra materials or extra speeds are
		// ignored.
		for (int i=0;i<_mr.materials.Length && i<animationSpeed.Length; i++)
		{
			if (animationSpeed[i].x != 0 || animationSpeed[i].y != 0)
			{
				float offsetx = (_mr.materials[i].mainTextureOffset.x + Time.deltaTime * animationSpeed[i].x) % 1;
				float offsety = (_mr.materials[i].mainTextureOffset.y + Time.deltaTime * animationSpeed[i].y) % 1;
				_mr.materials[i].mainTextureOffset = new Vector2(offsetx, offsety);
			}
		}
	}
}
