// Stand-in for SpriteStudio's key-frame support types (SsKeyFrameBase<T>, SsKeyFrameInterface, SsInterpolatable, SsCurveParams, SsPoint and the Ss*KeyValue types) used by src's Ss*.cs files.
using System;

public interface SsKeyFrameInterface
{
	int Time { get; }
	SsCurveParams Curve { get; }
	object ObjectValue { get; }
}

public interface SsInterpolatable
{
	object GetInterpolated(SsCurveParams curve, float time, SsInterpolatable start, SsInterpolatable end, int startTime, int endTime);
}

[Serializable]
public class SsKeyFrameBase<T> : SsKeyFrameInterface
{
	public int Time { get; set; }
	public SsCurveParams Curve { get; set; } = new SsCurveParams();
	public T Value;

	public object ObjectValue
	{
		get { return Value; }
	}
}

[Serializable]
public class SsCurveParams
{
	public SsInterpolationType Type;
	public float StartT, StartV, EndT, EndV;

	public bool IsNone
	{
		get { return Type == SsInterpolationType.None; }
	}
}

[Serializable]
public class SsPoint
{
}

[Serializable]
public class SsPaletteKeyValue
{
}

[Serializable]
public class SsColorBlendKeyValue
{
}

[Serializable]
public class SsVertexKeyValue
{
}

[Serializable]
public class SsUserDataKeyValue
{
}

[Serializable]
public class SsSoundKeyValue
{
}
