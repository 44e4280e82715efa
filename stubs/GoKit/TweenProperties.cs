// Stand-in for GoKit's tween properties: AbstractTweenProperty and the properties the game's
// configs use. Each reads its start value when its tween starts, and sets the value at an eased
// progress (end = start + value when relative). Named float and colour properties are found by
// reflection (public property, else public field) on the target's type.
using System;
using System.Reflection;
using UnityEngine;

public abstract class AbstractTweenProperty
{
	protected readonly bool _isRelative;

	protected AbstractTweenProperty(bool isRelative)
	{
		_isRelative = isRelative;
	}

	internal abstract bool validateTarget(object target);

	internal abstract void prepareForUse(object target);

	/// <summary>
	/// Takes a progress that the owning tween has already eased, whereas GoKit's tick takes the
	/// elapsed time and eases it inside the property with the tween's ease function.
	/// </summary>
	internal abstract void tick(float easedProgress);

	internal static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	internal static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
	}
}

// A property or field of the given type, named on the target.
internal sealed class NamedMember
{
	private readonly object m_target;
	private readonly PropertyInfo m_property;
	private readonly FieldInfo m_field;

	private NamedMember(object target, PropertyInfo property, FieldInfo field)
	{
		m_target = target;
		m_property = property;
		m_field = field;
	}

	public static NamedMember Find(object target, string name, Type type)
	{
		if (target == null)
			return null;
		PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (property != null && property.PropertyType == type && property.CanRead && property.CanWrite)
			return new NamedMember(target, property, null);
		FieldInfo field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
		if (field != null && field.FieldType == type)
			return new NamedMember(target, null, field);
		return null;
	}

	public object Value
	{
		get { return m_property != null ? m_property.GetValue(m_target, null) : m_field.GetValue(m_target); }
		set
		{
			if (m_property != null)
				m_property.SetValue(m_target, value, null);
			else
				m_field.SetValue(m_target, value);
		}
	}
}

public class FloatTweenProperty : AbstractTweenProperty
{
	private readonly string _propertyName;
	private readonly float _endValue;
	private NamedMember _member;
	private float _startValue;
	private float _targetValue;

	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(isRelative)
	{
		_propertyName = propertyName;
		_endValue = endValue;
	}

	internal override bool validateTarget(object target)
	{
		_member = NamedMember.Find(target, _propertyName, typeof(float));
		return _member != null;
	}

	internal override void prepareForUse(object target)
	{
		_startValue = (float)_member.Value;
		_targetValue = _isRelative ? _startValue + _endValue : _endValue;
	}

	internal override void tick(float easedProgress)
	{
		_member.Value = Lerp(_startValue, _targetValue, easedProgress);
	}
}

public class ColorTweenProperty : AbstractTweenProperty
{
	private readonly string _propertyName;
	private readonly Color _endValue;
	private NamedMember _member;
	private Color _startValue;
	private Color _targetValue;

	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(isRelative)
	{
		_propertyName = propertyName;
		_endValue = endValue;
	}

	internal override bool validateTarget(object target)
	{
		_member = NamedMember.Find(target, _propertyName, typeof(Color));
		return _member != null;
	}

	internal override void prepareForUse(object target)
	{
		_startValue = (Color)_member.Value;
		_targetValue = _isRelative ? _startValue + _endValue : _endValue;
	}

	internal override void tick(float easedProgress)
	{
		_member.Value = new Color(
			Lerp(_startValue.r, _targetValue.r, easedProgress),
			Lerp(_startValue.g, _targetValue.g, easedProgress),
			Lerp(_startValue.b, _targetValue.b, easedProgress),
			Lerp(_startValue.a, _targetValue.a, easedProgress));
	}
}

// A Vector3 of a transform, read and set by the subclass.
public abstract class TransformVector3TweenProperty : AbstractTweenProperty
{
	private readonly Vector3 _endValue;
	protected Transform _target;
	private Vector3 _startValue;
	private Vector3 _targetValue;

	protected TransformVector3TweenProperty(Vector3 endValue, bool isRelative) : base(isRelative)
	{
		_endValue = endValue;
	}

	protected abstract Vector3 Value { get; set; }

	internal override bool validateTarget(object target)
	{
		return target is Transform;
	}

	internal override void prepareForUse(object target)
	{
		_target = (Transform)target;
		_startValue = Value;
		_targetValue = _isRelative ? _startValue + _endValue : _endValue;
	}

	internal override void tick(float easedProgress)
	{
		Value = Lerp(_startValue, _targetValue, easedProgress);
	}
}

// The transform's localScale.
public class ScaleTweenProperty : TransformVector3TweenProperty
{
	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(endValue, isRelative)
	{
	}

	protected override Vector3 Value
	{
		get { return _target.localScale; }
		set { _target.localScale = value; }
	}
}

// The transform's position, or its localPosition.
internal class PositionTweenProperty : TransformVector3TweenProperty
{
	private readonly bool _useLocalPosition;

	public PositionTweenProperty(Vector3 endValue, bool isRelative, bool useLocalPosition) : base(endValue, isRelative)
	{
		_useLocalPosition = useLocalPosition;
	}

	protected override Vector3 Value
	{
		get { return _useLocalPosition ? _target.localPosition : _target.position; }
		set
		{
			if (_useLocalPosition)
				_target.localPosition = value;
			else
				_target.position = value;
		}
	}
}

// The RectTransform's anchoredPosition.
internal class AnchoredPositionTweenProperty : AbstractTweenProperty
{
	private readonly Vector2 _endValue;
	private RectTransform _target;
	private Vector2 _startValue;
	private Vector2 _targetValue;

	public AnchoredPositionTweenProperty(Vector2 endValue, bool isRelative) : base(isRelative)
	{
		_endValue = endValue;
	}

	internal override bool validateTarget(object target)
	{
		return target is RectTransform;
	}

	internal override void prepareForUse(object target)
	{
		_target = (RectTransform)target;
		_startValue = _target.anchoredPosition;
		_targetValue = _isRelative ? _startValue + _endValue : _endValue;
	}

	internal override void tick(float easedProgress)
	{
		_target.anchoredPosition = new Vector2(Lerp(_startValue.x, _targetValue.x, easedProgress), Lerp(_startValue.y, _targetValue.y, easedProgress));
	}
}

// The transform's localEulerAngles, angle by angle.
internal class EulerAnglesTweenProperty : TransformVector3TweenProperty
{
	public EulerAnglesTweenProperty(Vector3 endValue, bool isRelative) : base(endValue, isRelative)
	{
	}

	protected override Vector3 Value
	{
		get { return _target.localEulerAngles; }
		set { _target.localEulerAngles = value; }
	}
}

// The transform's localRotation, along the shorter way (normalised lerp of the quaternions).
internal class RotationQuaternionTweenProperty : AbstractTweenProperty
{
	private readonly Quaternion _endValue;
	private Transform _target;
	private Quaternion _startValue;
	private Quaternion _targetValue;

	public RotationQuaternionTweenProperty(Quaternion endValue, bool isRelative) : base(isRelative)
	{
		_endValue = endValue;
	}

	internal override bool validateTarget(object target)
	{
		return target is Transform;
	}

	internal override void prepareForUse(object target)
	{
		_target = (Transform)target;
		_startValue = _target.localRotation;
		_targetValue = _isRelative ? _startValue * _endValue : _endValue;
	}

	internal override void tick(float easedProgress)
	{
		Quaternion a = _startValue;
		Quaternion b = _targetValue;
		float sign = (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) < 0f ? -1f : 1f;
		float x = Lerp(a.x, sign * b.x, easedProgress);
		float y = Lerp(a.y, sign * b.y, easedProgress);
		float z = Lerp(a.z, sign * b.z, easedProgress);
		float w = Lerp(a.w, sign * b.w, easedProgress);
		float length = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
		if (length > 0f)
			_target.localRotation = new Quaternion(x / length, y / length, z / length, w / length);
	}
}
