/// <summary>
/// Plain enums with explicit numeric values; GoShakeType is the only bit-flag set among them.
/// </summary>
public enum GoDuplicatePropertyRuleType
{
	None = 0,
	RemoveRunningProperty = 1,
	DontAddCurrentProperty = 2,
}

public enum GoLogLevel
{
	None = 0,
	Info = 1,
	Warn = 2,
	Error = 3,
}

public enum GoLookAtType
{
	None = 0,
	NextPathNode = 1,
	TargetTransform = 2,
}

public enum GoLoopType
{
	/// <summary>
	/// RestartFromBeginning is zero, so it is the default loop type.
	/// </summary>
	RestartFromBeginning = 0,
	PingPong = 1,
}

/// <summary>
/// Values are distinct powers of two, so they combine: Position | Eulers is 5, and no member is
/// zero.
/// </summary>
[System.Flags]
public enum GoShakeType
{
	Position = 1,
	Scale = 2,
	Eulers = 4,
}

public enum GoSmoothingType
{
	Lerp = 0,
	Slerp = 1,
}

public enum GoSplineType
{
	StraightLine = 0,
	QuadraticBezier = 1,
	CubicBezier = 2,
	CatmullRom = 3,
}

public enum GoTweenState
{
	Running = 0,
	Paused = 1,
	Complete = 2,
	Destroyed = 3,
}

public enum GoUpdateType
{
	Update = 0,
	LateUpdate = 1,
	FixedUpdate = 2,
	TimeScaleIndependentUpdate = 3,
}
