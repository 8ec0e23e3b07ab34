/*
 * Plays one of two DoMove animations, picked by the boolean passed to Go.
 */
using UnityEngine;

public class AnimationsToggle : MonoBehaviour
{
	public DoMove AnimationOnTrue;
	public DoMove AnimationOnFalse;

	public void Go(bool state)
	{
		if (state)
		{
			AnimationOnTrue.Go();
		}
		else
		{
			AnimationOnFalse.Go();
		}
	}
}
