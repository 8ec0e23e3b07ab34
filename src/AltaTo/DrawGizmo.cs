/*
 * Draws a marker at the object's position in the Unity scene view, using the shape, color and size
 * set in the inspector; for cubes the size is the edge length, and for spheres it is the radius.
 */
using UnityEngine;

namespace AltaTo
{
	public class DrawGizmo : MonoBehaviour
	{
		[SerializeField] GizmoType _gizmoType;
		[SerializeField] Color _gizmoColor = Color.green;
		[SerializeField] float _size = 0.5f;

		private void OnDrawGizmos()
		{
			Gizmos.color = _gizmoColor;

			switch(_gizmoType)
			{
				case GizmoType.Cube:
					Gizmos.DrawCube (transform.position, Vector3.one * _size);
				break;
				case GizmoType.Sphere:
					// With the same _size, a sphere spans twice the width of a cube, e.g. 0.5
					// gives a 1-unit-wide sphere.
					Gizmos.DrawSphere (transform.position, _size);
				break;
				case GizmoType.WireCube:
					Gizmos.DrawWireCube (transform.position, Vector3.one * _size);
				break;
				case GizmoType.WireSphere:
					Gizmos.DrawWireSphere (transform.position, _size);
				break;
			}
		}

		private enum GizmoType
		{
			Sphere,
			Cube,
			WireSphere,
			WireCube
		}
	}
}
