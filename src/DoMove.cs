using UnityEngine;
using DG.Tweening;

public class DoMove : MonoBehaviour
{
	/// <summary>
	/// Ease parameter of animation.
	/// </summary>
	public Ease Ease;
	/// <summary>
	/// The position where element is going.
	/// </summary>
	public Vector2 ToPosition;
	/// <summary>
	/// Time of animations.
	/// </summary>
	public float Time = 2;

	/// <summary>
	/// Fast run animation.
	/// </summary>
	[ContextMenu("GoAnimation")]
	public void Go()
	{
		GoAnimation();
	}

	/// <summary>
	/// Call context button function for get position for animation
	/// </summary>
	[ContextMenu("SetPostion")]
	public void SetPosition()
	{
		// Saves the current world position; the z value is lost in the Vector2.
		ToPosition = transform.position;
	}

	/// <summary>
	/// Starts the move animation.
	/// </summary>
	void GoAnimation()
	{
		// DOMove works in world space, so ToPosition is a world point with z of 0.
		transform.DOMove(ToPosition, Time).SetEase(Ease);
	}
}
