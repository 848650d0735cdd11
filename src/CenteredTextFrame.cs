/*
 * A dialogue frame that moves on by itself: every Update it checks whether all non-null children
 * report finished. When they do, it sets its conditions and moves to the next frame.
 */
using UnityEngine;

public class CenteredTextFrame : ScriptDialogNextRootItem
{
	protected override void Update()
	{
		if (PhantomActive)
		{
			return;
		}
		
		base.Update();

		// check the conditions to move on
		bool finished = true;
		// A frame with no children counts as finished on its first Update.
		for(int i = 0; i < _children.Count && finished; ++i)
		{
			if(_children[i] != null && !_children[i].Finished())
			{
				finished = false;
			}
		}
		
		if(finished)
		{
			ConditionsSet();
			
			MoveToNextFrame();
		}
	}
}
