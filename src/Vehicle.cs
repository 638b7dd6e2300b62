/*
 * Moves a scene object along prepared paths using coroutines. Send runs the outbound leg
 * (pathBack), and when that ends PathDone starts the forward leg (pathFwd) on its own. Summon runs
 * only the forward leg, and can start it partway along. PathBegin clears `available` and disables
 * the collider for each leg; only a finished forward leg sets it back, fires onReturn and turns
 * the collider on again. Each leg first turns the object toward the path with tilt paused, then
 * eases along it and calls the OnMove hook each frame, while ReturnTime holds an estimated arrival
 * clock value until OnReturn resets it to -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tools;
using DG.Tweening;
using Mimenia.SDK.Tools;
using TPUtilities = Mimenia.SDK.Tools.Utility;

public class Vehicle : MonoBehaviour {
	public delegate void EventHandler();


	/// <summary>
	/// Keyed by concrete runtime type, so each subclass keeps one registered instance.
	/// </summary>
	public static Dictionary<System.Type, Vehicle> Vehicles = new Dictionary<System.Type, Vehicle>();


	[SerializeField]
	protected BezierPath path, reversePath, pathFirst;
	protected Collider collider;

	public bool available {
		get; protected set;
	}
	public virtual bool unlocked {
		get { return true; }
	}

	protected PathData pathFwd, pathBack;
	protected bool IsGoingBack;
	protected bool IsPathReversed;
	protected EventHandler onReturnOnce;
	private Coroutine _pathRoutine;
	protected bool instantRotation;

	public string locale_key = "vehicle";
	[SerializeField]
	protected float speed = 5f;
	public event EventHandler onReturn;
	public long ReturnTime = -1;

	/// <summary>
	/// Example: length 100 at speed 5 gives 20 s, so the default mult of 2 yields (20 + 15) * 2 =
	/// 70.
	/// </summary>
	protected int TimeInWay(float _length, int mult = 2) {
		float _time = _length / speed;
		return mult * (Mathf.RoundToInt(_time) + 15);
	}
	/// <summary>
	/// The loop stops before the last node, so the segment into the final node is not counted.
	/// </summary>
	protected int TimeInWay(Transform[] path, int mult = 2) {
		var pathLength = 0f;
		for(int i = 1; i < path.Length - 1; i++) {
			pathLength += Vector3.Distance(path[i].position, path[i - 1].position);
		}
		return TimeInWay(pathLength, mult);
	}
	/// <summary>
	/// Measures from the current position to the nearest node, then adds the segments from that
	/// node's index (at least 1) up to the second-to-last node; the result gets a 5 s margin and no
	/// multiplier.
	/// </summary>
	public int TimeInWay() {
		var nearestNode = path.nodes.First();
		foreach (var _node in path.nodes) {
			if(Vector3.Distance(transform.position, _node.position) < Vector3.Distance(transform.position, nearestNode.position)) {
				nearestNode = _node;
			}
		}
		int nearestNodeIndex = path.nodes.IndexOf(nearestNode) == 0 ? 1 : path.nodes.IndexOf(nearestNode);
		var pathLength = Vector3.Distance(transform.position, nearestNode.position);
		if (IsPathReversed) {
			for (int i = nearestNodeIndex; i < path.nodes.Length - 1; i++) {
				pathLength += Vector3.Distance(path.nodes[i].position, path.nodes[i-1].position);
			}
		}else{
			for (int i = nearestNodeIndex; i < path.nodes.Length - 1; i++) {
				pathLength += Vector3.Distance(path.nodes[i].position, path.nodes[i-1].position);
			}
		}
		var _time = pathLength / speed;
		return Mathf.RoundToInt(_time) + 5;
	}

	protected virtual bool UseOrientPath() {
		return true;
	}

	protected virtual void Awake() {
		Vehicles.AddOnce(GetType(), this);
		collider = GetComponent<Collider>();
		if (path != null) {
			// Snaps to the path start so the first forward leg begins in place; without
			// reversePath the outbound leg uses the main path's nodes in reverse order.
			transform.position = path[0];
			pathFwd = new PathData(path.nodes);
			pathBack = new PathData(reversePath != null ? reversePath.nodes : path.reverseNodes);
		} else {
			Debug.LogError("Path is null");
		}
		// Runs whether or not the path exists, so wigglePivot must always be assigned.
		originalWigglePosition = wigglePivot.transform.localPosition;
	}

	protected virtual void OnDestroy() {
		var type = GetType();
		// Removes the entry only if it still points to this instance, so a newer vehicle of the
		// same type stays registered.
		if (Vehicles.ContainsKey(type) && Vehicles[type] == this) {
			Vehicles.Remove(type);
		}
	}

	protected virtual void Start() {
	}

	public virtual void PlayFirstAppearance() {
		// instantRotation makes the prepare step snap the facing, which happens inside Set before
		// the first yield; the follow-up coroutine clears the flag a frame later.
		transform.position = pathFirst[0];
		instantRotation = true;
		Set(new PathData(pathFirst.nodes));
		StartCoroutine(PlayFirstAppearanceStart());
	}

	protected virtual IEnumerator PlayFirstAppearanceStart() {
		yield return null;
		instantRotation = false;
		GameCamera.instance.Zoom(GameCamera.ZoomLevel.Close, false);
		GameCamera.instance.Follow(transform);
	}

	protected virtual void OnDisable() {
		// Unity stops coroutines on disable, so the flag is reset to keep ToggleTilt in step with
		// the stopped routine.
		tiltRoutineDone = true;
	}

	/// <summary>
	/// The base version ignores the target and takes the regular outbound route.
	/// </summary>
	public virtual void Send(Vector3 _target, EventHandler _onReturn = null) {
		Send(_onReturn);
	}

	public void Send(EventHandler _onReturn = null) {
		if (!available || !unlocked) return;
		// An estimate is set only if none is pending, so a repeated call keeps the first arrival
		// time.
		if (ReturnTime < 0) {
			ReturnTime = Clocks.time + TimeInWay(path.reverseNodes);
		}

		IsGoingBack = true;

		// Drops the previous one-shot callback before subscribing the new one, so at most one of
		// them is attached at a time.
		onReturn -= onReturnOnce;
		onReturnOnce = _onReturn;
		if (onReturnOnce != null) {
			onReturn += onReturnOnce;
		}


		IsPathReversed = reversePath == null;
		Set(pathBack);
	}

	public virtual  void OnReturn() {
		ReturnTime = -1;

		// The one-shot callback is removed after it runs, while other subscribers stay attached
		// for later returns.
		if(onReturn != null) {
			onReturn();
			onReturn -= onReturnOnce;
		}
	}

	public void Summon(EventHandler _onReturn = null, int skipPoints = 0) {
		if (available || !unlocked) return;
		if (ReturnTime < 0) {
			// Uses the forward path's length with mult 1, giving round(length / speed) + 15
			// seconds.
			ReturnTime = Clocks.time + TimeInWay(pathFwd.Length, 1);
		}
		IsPathReversed = false;
		IsGoingBack = false;

		onReturn -= onReturnOnce;
		onReturnOnce = _onReturn;
		if (onReturnOnce != null) {
			onReturn += onReturnOnce;
		}
		if (skipPoints > 0) {
			List<Transform> _path = new List<Transform>();
			_path.AddRange(path.nodes);

			// Keeps the last max(n - skipPoints, 2) nodes: 6 nodes with skipPoints 2 drop nodes 0
			// and 1, while skipPoints 10 keeps only the final two, so _path[1] exists whenever the
			// path has two or more nodes.
			int minIndex = Mathf.Max(path.nodes.Length - skipPoints, 2);
			while (_path.Count > minIndex) {
				_path.RemoveAt(0);
			}

			// Jumps to the trimmed start only when the vehicle is farther from the end than that
			// start, so it is never pulled backwards.
			if(Vector3.Distance(transform.position, path.nodes[path.nodes.Length - 1].position) > Vector3.Distance(_path[0].position, path.nodes[path.nodes.Length - 1].position)) {
				transform.position = _path[0].position;
			}
			if (UseOrientPath()) {
				transform.rotation = Quaternion.LookRotation(_path[1].position - _path[0].position);
			}

			Set(new PathData(_path.ToArray()));
		} else {
			Set(pathFwd);
		}
	}


	/// <summary>
	/// Stops the tween and the path coroutine before the unlocked check, so a locked vehicle halts
	/// instead of starting. pathFwd and pathBack are reused, so IsReversed is overwritten on every
	/// call and defaults to false.
	/// </summary>
	protected virtual void Set(PathData _path, bool _reverse = false) {
		iTween.Stop(gameObject);
		this.StopCoroutine(ref _pathRoutine);

		if (!unlocked) return;

		_path.IsReversed = _reverse;
		_pathRoutine = StartCoroutine(StartPathRoutine(_path));
	}

	protected virtual IEnumerator StartPathPrepareRoutine(PathData _data) {
		var _path = _data.Path;
		// Faces along the first segment, or along the last one when reversed, flattened to the
		// horizontal plane.
		var targetRotation = Quaternion.LookRotation((_path[_data.IsReversed ? _path.Length - 2 : 1] - _path[_data.IsReversed ? (_path.Length - 1) : 0]).SetY(0));
		var startRotation = transform.rotation;

		var i = 0f;
		// Tilt is turned back on after the turn only if it was running before it.
		var tiltEnabled = !tiltRoutineDone;
		ToggleTilt(false);

		if(UseOrientPath()) {
			if (!instantRotation) {
				float angleDifference = Mathf.Abs(Mathf.DeltaAngle(startRotation.eulerAngles.y, targetRotation.eulerAngles.y));
				// Turn speed falls as the angle grows: 90° gives 90/91 ≈ 0.99 per second, about a
				// one-second turn, while 10° gives 8.2, which is capped at 4 for a quarter-second
				// turn.
				float timestep = Mathf.Min(4f, 90f / (angleDifference + 1f));
				while (i < 1f) {
					yield return null;

					i = Mathf.Min(1f, i + Time.deltaTime * timestep);
					transform.rotation = Quaternion.Euler(0f, Mathf.LerpAngle(startRotation.eulerAngles.y, targetRotation.eulerAngles.y, Easing.easeInOutSine(0f, 1f, Mathf.Clamp01(i))), 0f);
				}
			} else {
				transform.rotation = Quaternion.Euler(0f, targetRotation.eulerAngles.y, 0f);
			}
		}
		yield return null;

		if(tiltEnabled) {
			ToggleTilt(true);
		}
	}

	protected IEnumerator StartPathRoutine(PathData _data) {
		PathBegin(_data);

		yield return StartCoroutine(StartPathPrepareRoutine(_data));

		var trans = transform;
		// pos goes from 0 to 1 over Length / speed seconds; for reversed data min and max swap, so
		// the eased value runs from 1 to 0.
		float time = _data.Length / speed;
		float pos = 0f;
		var timestep = 1f / time;

		var _path = _data.Path;
		var _rotation = _data.Rotation;

		var numSections = _path.Length;

		float min, max;
		if (!_data.IsReversed) {
			min = 0f;
			max = 1f;
		} else {
			min = 1f;
			max = 0f;
		}

		var parent = trans.parent;
		var prePath = new Vector3[_path.Length];
		// Copies in the parent's local space, used only for the final PathDone hook; the object
		// must have a parent.
		for (var i = prePath.Length - 1; i >= 0; --i) {
			prePath[i] = parent.InverseTransformPoint(_path[i]);
		}

		while (pos < 1f) {
			Vector3 prev = trans.position;
			float posEased = Easing.easeInOutSine(min, max, pos);
			Vector3 pnt = iTween.Interp(_path, posEased);
			// Section index and fraction for sampling rotation: with 10 points and posEased 0.37,
			// target is 3 and u is 0.7.
			int target = Mathf.Min(Mathf.FloorToInt(posEased * numSections), numSections - 1);
			float u = posEased * numSections - target;
			// Moves 90% of the way to the sampled point each frame, which smooths jumps between
			// frames.
			trans.position = Vector3.Lerp(trans.position, pnt, 0.9f);

			OnMove(trans, prev, pnt, Interp(_rotation[target], Extensions.GetClamped(_rotation, target + 1, default(Quaternion)), u));

			pos += Time.deltaTime * timestep;
			yield return null;
		}

		// Cleared before PathDone so the handle no longer refers to this finishing routine when
		// the next leg starts from there.
		_pathRoutine = null;
		PathDone(trans, trans.position, iTween.Interp(prePath, 1f), Extensions.GetClamped(_rotation, numSections, default(Quaternion)));
		PathDone(_data);
	}

	protected static Quaternion Interp(Transform _a, Transform _b, float _amount) {
		return Interp(_a.rotation, _b.rotation, _amount);
	}

	protected static Quaternion Interp(Quaternion _a, Quaternion _b, float _amount) {
		// The amount is clamped first, so the unclamped slerp acts like an ordinary one.
		return Quaternion.SlerpUnclamped(_a, _b, Mathf.Clamp01(_amount));
	}

	protected virtual void OnMove(Transform _trans, Vector3 _positionPrevious, Vector3 _positionCurrent, Quaternion _nodeRotation) {
	}

	protected virtual void PathBegin(PathData _data) {
		available = false;

		collider.enabled = false;
	}

	protected virtual void PathDone(Transform _trans, Vector3 _positionPrevious, Vector3 _positionCurrent, Quaternion _nodeRotation) {
	}

	protected virtual void PathDone(PathData _data) {
		// A finished outbound leg leaves the vehicle unavailable and starts the forward leg at
		// once; a finished forward leg makes it available, fires the callbacks and turns the
		// collider back on.
		available = !IsGoingBack;
		if (!available) {
			IsGoingBack = false;
			IsPathReversed = false;

			Set(pathFwd);
		} else {
			OnReturn();

			collider.enabled = true;
		}
	}







	/// <summary>
	/// Damps in a way that does not depend on frame rate by repeating a lerp once per millisecond
	/// with factor 0.001 * strength: 16 ms at strength 5 applies 16 lerps of 0.005 and leaves about
	/// 0.995^16 ≈ 92% of the gap. Steps longer than one second are capped at 1000 iterations.
	/// </summary>
	static float SpringLerp(float from, float to, float strength, float deltaTime) {
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		for (int i = 0; i < ms; ++i) {
			from = Mathf.Lerp(from, to, deltaTime);
		}
		return from;
	}





	/// <summary>
	/// True whenever TiltRoutine is not running.
	/// </summary>
	protected bool tiltRoutineDone = true;

	[Header("Tilt")]
	[SerializeField]
	protected float tiltPower = 15f;
	[SerializeField]
	protected Transform tiltPivot;
	private float mAngle = 0f;

	public void ToggleTilt(bool active) {
		// Returns when already in the requested state; the routine is started by name so that the
		// stop by name can end it.
		if (active == !tiltRoutineDone) return;
		if (active) {
			StartCoroutine("TiltRoutine");
		} else {
			StopCoroutine("TiltRoutine");
			tiltRoutineDone = true;
			tiltPivot.localRotation = Quaternion.identity;
		}
	}
	private IEnumerator TiltRoutine() {
		tiltRoutineDone = false;
		float yRotation = transform.localRotation.eulerAngles.y;
		while (true) {
			// Yaw change as previous minus current: a 2° turn toward positive yaw gives -2, which
			// adds -30 to mAngle at the default power; mAngle then decays toward zero and is
			// applied as a roll of -mAngle.
			float delta = Mathf.DeltaAngle(transform.localRotation.eulerAngles.y, yRotation);
			yRotation = transform.localRotation.eulerAngles.y;

			mAngle += delta * tiltPower;
			mAngle = SpringLerp(mAngle, 0f, 5f, Time.deltaTime);

			tiltPivot.localRotation = Quaternion.Euler(0f, 0f, -mAngle);
			yield return null;
		}
	}







	[Header("Wiggle")]
	[SerializeField]
	protected AnimationCurve wigglePositionCurve, wiggleRotationCurve;
	[SerializeField]
	protected Transform wigglePivot;
	protected FloatLinearTweener wiggleTweener;
	protected Vector3 originalWigglePosition;
	[SerializeField]
	protected float wigglePower = 0.15f;

	protected void ToggleWiggle(bool active) {
		// The tweener is created on first use; its callback shifts the pivot up or down and rolls
		// it through the two curves, scaled by wigglePower.
		if (!wiggleTweener) {
			wiggleTweener = gameObject.AddComponent<FloatLinearTweener>();
			wiggleTweener.Set(0f, 0f, 1f, 0.5f, 0.5f, (value) => {
				wigglePivot.localPosition = originalWigglePosition + new Vector3(0f, wigglePositionCurve.Evaluate(value) * wigglePower, 0f);
				wigglePivot.localRotation = Quaternion.Euler(0f, 0f, wiggleRotationCurve.Evaluate(value) * wigglePower);
			});
		}

		// When active, each finish plays the tweener the other way, so it loops until turned off;
		// when inactive, it plays forward to 0.5 once with no follow-up.
		if (active) {
			wiggleTweener.to = 1f;
			wiggleTweener.onFinished = (direction) => {
				if (direction) {
					wiggleTweener.PlayReverse();
				} else {
					wiggleTweener.PlayForward();
				}
			};
			wiggleTweener.PlayForward();
		} else {
			wiggleTweener.to = 0.5f;
			wiggleTweener.onFinished = null;
			wiggleTweener.PlayForward();
		}
	}






	/// <summary>
	/// Sampled path points with a rotation for each point and a length used for travel time.
	/// </summary>
	protected class PathData {
		public Vector3[] Path;
		public Quaternion[] Rotation;
		public float Length;
		public bool IsReversed;

		public PathData(Vector3[] _path, bool _bezierPass = true) {
			// With _bezierPass false the points are used as given; every rotation stays identity
			// either way.
			Path = !_bezierPass ? _path : iTween.PreparePath(_path);

			Rotation = new Quaternion[Path.Length];
			for (int i = Path.Length - 1; i >= 0; --i) {
				Rotation[i] = Quaternion.identity;
			}

			CalculateLength(_bezierPass);
		}

		public PathData(Transform[] _path) {
			Path = iTween.PreparePath(_path);
			Rotation = new Quaternion[Path.Length];

			int numSections = _path.Length;
			for (int i = 0; i < Path.Length; i++) {
				// Maps each prepared point to a source node section: with 4 nodes and 6 points,
				// point 2 has pos 0.4, target 1 and u 0.6, so its rotation lies 60% of the way
				// from node 1's rotation to node 2's.
				float pos = i / (Path.Length - 1f);

				var target = Mathf.Min(Mathf.FloorToInt(pos * numSections), numSections - 1);
				float u = pos * numSections - target;

				Rotation[i] = Interp(_path[target], Extensions.GetClamped(_path, target + 1, null), u);
			}

			CalculateLength(true);
		}

		/// <summary>
		/// Adds the same yaw to every stored rotation and keeps pitch and roll.
		/// </summary>
		public void Rotate(float _angle) {
			for (int i = Rotation.Length - 1; i >= 0; --i) {
				Vector3 ea = Rotation[i].eulerAngles;
				ea.y += _angle;
				Rotation[i] = Quaternion.Euler(ea);
			}
		}

		/// <summary>
		/// With edges skipped, the first and last segments are left out: for 6 points only segments
		/// 1–2, 2–3 and 3–4 count.
		/// </summary>
		private void CalculateLength(bool _skipEdges) {
			Length = 0f;
			int edges;
			if (_skipEdges) {
				edges = 1;
			} else {
				edges = 0;
			}
			
			for (int i = 1 + edges; i < Path.Length - edges; ++i) {
				Length += Vector3.Distance(Path[i], Path[i - 1]);
			}
		}
	}
}
