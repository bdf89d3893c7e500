/*
 * Places an item on a pipe. The item becomes a child of the pipe, and its first child, rotater_,
 * is moved out to the pipe's curve radius. Position also applies the curve and ring angles.
 * DistancePosition ignores both angles and sets rotater_ to the identity world rotation.
 */
using UnityEngine;

public class PipeItem : MonoBehaviour
{
	Transform rotater_;


	private void Awake()
	{
		if(transform.childCount > 0)
		{
			rotater_ = transform.GetChild(0);
		}
	}

	public void Position(PipeScript pipe, float curveRotation, float ringRotation)
	{
		// Passing false keeps the local values, so the item takes its pose from the pipe.
		transform.SetParent(pipe.transform, false);
		transform.localRotation = Quaternion.Euler(0, 0, -curveRotation);
		rotater_.localPosition = new Vector3(0, pipe.CurveRadius);
		rotater_.localRotation = Quaternion.Euler(ringRotation, 0, 0);
	}
	public void DistancePosition(PipeScript pipe,float curveRotation,float ringRotation)
	{

		transform.SetParent(pipe.transform, false);
		rotater_.transform.localPosition = new Vector3(0, pipe.CurveRadius, 0);
		rotater_.transform.rotation = Quaternion.identity;
	}

}
