using UnityEngine;

/// <summary>A road for vehicles through its nodes, first to last.</summary>
public class BezierPath : MonoBehaviour {
	public Transform[] nodes;

	/// <summary>The same nodes, last first.</summary>
	public Transform[] reverseNodes {
		get {
			Transform[] reversed = (Transform[])nodes.Clone();
			System.Array.Reverse(reversed);
			return reversed;
		}
	}

	public Vector3 this[int i] {
		get { return nodes[i].position; }
	}
}
