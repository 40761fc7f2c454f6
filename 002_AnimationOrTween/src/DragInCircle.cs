using UnityEngine;

/// <summary>
/// The battle's aim circle. Dragging round it sets the shot's angle in degrees: 0 points right, 90 straight up,
/// beyond 90 or -90 to the left. arrow shows the angle now and arrow_last the angle of the last shot. While
/// followTransfrom is set the circle stays over that fighter on the screen.
/// </summary>
public class DragInCircle : MonoBehaviour
{
	public static DragInCircle mInstance;

	public Transform arrow;						//当前角度的箭头
	public Transform arrow_last;				//上一次发射角度的箭头
	public float radius = 60;					//拖动点离圆心的距离(像素)
	public Transform followTransfrom;			//圆圈跟随的角色
	public Camera uiCamera;

	private float _angleDegrees = 45;
	private float _angle_last = 45;
	private Vector2 dragPoint;					//拖动点相对圆心的位置

	public float AngleDegrees
	{
		get
		{
			return _angleDegrees;
		}
		set
		{
			_angleDegrees = value;
			if (arrow)
			{
				arrow.localEulerAngles = new Vector3(0, 0, value);
			}
		}
	}

	public float angle_last
	{
		get
		{
			return _angle_last;
		}
		set
		{
			_angle_last = value;
			if (arrow_last)
			{
				arrow_last.localEulerAngles = new Vector3(0, 0, value);
			}
		}
	}

	void Awake()
	{
		mInstance = this;
	}

	void Start()
	{
		if (!uiCamera)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		AngleDegrees = _angleDegrees;
		angle_last = _angle_last;
	}

	/// <summary>
	/// A press picks up the arrow's tip, so the drags that follow turn the arrow from where it points.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			dragPoint = new Vector2(Mathf.Cos(AngleDegrees * Mathf.Deg2Rad), Mathf.Sin(AngleDegrees * Mathf.Deg2Rad)) * radius;
		}
	}

	/// <summary>
	/// The angle is that of the dragged point round the centre; for example, from 45 degrees a drag of
	/// (-85, 0) at radius 60 brings the point to about (-42.6, 42.4), so the aim turns to about 135.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		dragPoint += delta;
		if (dragPoint != Vector2.zero)
		{
			AngleDegrees = Mathf.Atan2(dragPoint.y, dragPoint.x) * Mathf.Rad2Deg;
		}
	}

	/// <summary>
	/// Mirrors the aim about the vertical when it points to the other side from the one asked for, so the
	/// elevation stays: 45 becomes 135 for the left, -150 becomes -30 for the right.
	/// </summary>
	public void RevertAngle(bool _isLeft)
	{
		bool _isAimLeft = AngleDegrees > 90 || AngleDegrees < -90;
		if (_isLeft != _isAimLeft)
		{
			float _angle = 180 - AngleDegrees;
			if (_angle > 180)
			{
				_angle -= 360;
			}
			AngleDegrees = _angle;
		}
	}

	/// <summary>
	/// Shows or hides the circle's widgets; a hidden circle takes no presses either.
	/// </summary>
	public void SetVisibles(bool _isVisible)
	{
		foreach (UIWidget _w in GetComponentsInChildren<UIWidget>())
		{
			_w.enabled = _isVisible;
		}
		if (collider)
		{
			collider.enabled = _isVisible;
		}
	}

	void LateUpdate()
	{
		if (followTransfrom && uiCamera)
		{
			Vector3 _v = Camera.mainCamera.WorldToViewportPoint(followTransfrom.position);
			transform.position = uiCamera.ViewportToWorldPoint(_v);
			// Whole local units keep the circle's sprites on the pixel grid.
			_v = transform.localPosition;
			_v.x = Mathf.RoundToInt(_v.x);
			_v.y = Mathf.RoundToInt(_v.y);
			_v.z = 0;
			transform.localPosition = _v;
		}
	}
}
