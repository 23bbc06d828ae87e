// Stand-in for the RTS Camera asset (with the fields the game added): eases its look-at point and distance toward the followed target and places the camera behind it.
using UnityEngine;

public class RtsCamera : MonoBehaviour
{
	public static RtsCamera Instance;

	public Vector3 LookAt;
	public float Distance = 20f;
	public float MinDistance = 5f;
	public float MaxDistance = 60f;
	public float _currDistance;
	public Vector3 MinBounds = new Vector3(-10000f, -10000f, -10000f);
	public Vector3 MaxBounds = new Vector3(10000f, 10000f, 10000f);
	public bool Smoothing = true;
	public float MoveDampening = 5f;
	public float ZoomDampening = 5f;

	public float m_TargetShift;
	public float m_TargetShiftAlpha;
	public bool m_FollowCursor;
	public bool m_IsRealtimeMode;
	public float m_RealTimeDeltaTime;

	Transform m_FollowTarget;
	Vector3 m_TargetPos;

	void Awake()
	{
		Instance = this;
		_currDistance = Distance;
		m_TargetPos = LookAt;
	}

	public void Follow(GameObject _target, bool _snap, bool _offTurnOptional) { Follow(_target.transform, _snap, _offTurnOptional); }

	public void Follow(Transform _target, bool _snap, bool _offTurnOptional)
	{
		m_FollowTarget = _target;
		MoveTo(_target.position, _snap);
	}

	public void FollowPosition(Vector3 _pos, bool _snap, bool _offTurnOptional)
	{
		m_FollowTarget = null;
		MoveTo(_pos, _snap);
	}

	public void JumpTo(GameObject _target, bool _offTurnOptional)
	{
		m_FollowTarget = null;
		MoveTo(_target.transform.position, true);
	}

	public float DistanceSqToTarget() => (Clamp(m_TargetPos) - LookAt).sqrMagnitude;

	void MoveTo(Vector3 _pos, bool _snap)
	{
		m_TargetPos = _pos;
		if (_snap)
			LookAt = Clamp(_pos);
	}

	Vector3 Clamp(Vector3 _p) => Vector3.Min(Vector3.Max(_p, MinBounds), MaxBounds);

	void LateUpdate()
	{
		if (m_FollowTarget)
			m_TargetPos = m_FollowTarget.position;
		float dt = m_IsRealtimeMode ? m_RealTimeDeltaTime : Time.deltaTime;
		Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);
		LookAt = Smoothing ? Vector3.Lerp(LookAt, Clamp(m_TargetPos), dt * MoveDampening) : Clamp(m_TargetPos);
		_currDistance = Smoothing ? Mathf.Lerp(_currDistance, Distance, dt * ZoomDampening) : Distance;
		transform.position = LookAt - transform.forward * _currDistance;
	}
}
