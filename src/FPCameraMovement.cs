/*
 * Fakes a first-person walk by scrolling the texture offset of one material on a
 * LoopMeshAnimationPlayer. Each frame Update advances a four-phase step cycle (right up, right
 * down, left up, left down). It lerps the x offset sideways by stepWidth and back, while the y
 * offset scrolls forward by speedMultiplier*stepLength in every phase. When a phase completes,
 * finishState moves the base y offset forward, so the next phase continues from where the last one
 * ended.
 */
using UnityEngine;

public class FPCameraMovement: LoopMeshAnimationPlayer
{
	public int matInd = 0;
	public float stepWidth = 0.05f;
	public float stepLength = 0.5f;
	public float speedMultiplier = 1.0f;
	
	private LegState curLegState = LegState.rightUp;
	private float cur_dy = 0.0f;
	private float cur_dx = 0.0f;
	private float cur_t = 0.0f;
	
	private Vector2 defaultOffset = new Vector2(0.0f, 0.0f);
	
	private enum LegState
	{
		leftUp, leftDown,
		rightUp, rightDown, allDown
	};
	
	protected override void Awake()
	{
	    base.Awake();
	    cur_dx = 0.0f;
	    cur_dy = 0.0f;
	    cur_t = 0.0f;
	    curLegState = LegState.rightUp;
	    
	    // The material's starting offset becomes the base that every phase lerps from; matInd must
	    // index both an existing material and an animationSpeed entry.
	    defaultOffset = _mr.materials[matInd].mainTextureOffset;
	}
	
	protected override void Update()
	{
		// While PhantomActive is set, the offset stays at its last value and no phase time builds
		// up.
		if (PhantomActive)
			return;
		
		// Phase progress is cur_t times a speed component, x for up phases and y for down phases;
		// e.g. a speed of 2 ends a phase after 0.5 s.
		cur_t += Time.deltaTime;
		
		switch( curLegState )
		{
		case LegState.rightUp:
		{
			cur_dx = Mathf.Lerp(defaultOffset.x, 
				defaultOffset.x - stepWidth, cur_t*animationSpeed[matInd].x);
			cur_dy = Mathf.Lerp(defaultOffset.y, 
				defaultOffset.y + speedMultiplier*stepLength, cur_t*animationSpeed[matInd].x);
			if( cur_t * animationSpeed[matInd].x >=1.0f ){
				cur_t = 0.0f;
				finishState();
				curLegState = LegState.rightDown;
			}
			break;
		}
		
		case LegState.rightDown:
		{
			cur_dx = Mathf.Lerp(defaultOffset.x - stepWidth, 
				defaultOffset.x, cur_t*animationSpeed[matInd].y);
			cur_dy = Mathf.Lerp(defaultOffset.y, 
				defaultOffset.y + speedMultiplier*stepLength, cur_t*animationSpeed[matInd].y);
			if( cur_t * animationSpeed[matInd].y >=1.0f ){
				cur_t = 0.0f;
				finishState();
				curLegState = LegState.leftUp;
			}
			break;
		}
		
		case LegState.leftUp:
		{
			cur_dx = Mathf.Lerp(defaultOffset.x, 
				defaultOffset.x + stepWidth, cur_t*animationSpeed[matInd].x);
			cur_dy = Mathf.Lerp(defaultOffset.y, 
				defaultOffset.y + speedMultiplier*stepLength, cur_t*animationSpeed[matInd].x);
			if( cur_t * animationSpeed[matInd].x >=1.0f ){
				cur_t = 0.0f;
				finishState();
				curLegState = LegState.leftDown;
			}
			break;
		}
		
		case LegState.leftDown:
		{
			cur_dx = Mathf.Lerp(defaultOffset.x + stepWidth, 
				defaultOffset.x, cur_t*animationSpeed[matInd].y);
			cur_dy = Mathf.Lerp(defaultOffset.y, 
				defaultOffset.y + speedMultiplier*stepLength, cur_t*animationSpeed[matInd].y);
			if( cur_t * animationSpeed[matInd].y >=1.0f ){
				cur_t = 0.0f;
				finishState();
				curLegState = LegState.rightUp;
			}
			break;
		}
		
		}
	
		_mr.materials[matInd].mainTextureOffset = 
			new Vector2(cur_dx,cur_dy);
	}
	
	private void finishState()
	{
		// Wrapping keeps the base offset in [0,1); with stepLength 0.5 and multiplier 1 the base y
		// goes 0, then 0.5, then 1.0 % 1 = 0.
		defaultOffset.y = (defaultOffset.y + speedMultiplier*stepLength) % 1.0f;
	}
}
