/*
 * Static curve math for animation keys: InterpolateKeyValue turns a key pair and a frame time into
 * a 0–1 fraction. It then either hands that fraction to the value's own SsInterpolatable
 * implementation, or converts both values to float and dispatches on the curve type to Linear,
 * Hermite or Bezier. The integer overloads go through the float versions and truncate the result.
 */
using UnityEngine;
using System;

// Class for manages Inperpolation of some attributes
public class SsInterpolation
{

	
	public static float Linear(float cur, float start, float end)
	{
		return start + (end - start) * cur;
	}
	
	public static int Linear(float cur, int istart, int iend)
	{
		float start = istart;
		float end = iend;
		// The cast truncates toward zero: cur 0.5 from 0 to 3 gives 1.5, which is returned as 1.
		return (int)(start + (end - start) * cur);
	}
	
	
	
	
	public static float Hermite(float fTime, float fStartV, float fEndV, float fSParamV, float fEParamV)
	{
		float t = fTime;
		if (t > 1) t = 1;
		if (t < 0) t = 0;
		
		float t2 = fTime * fTime;
		float t3 = t2 * fTime;
		// Cubic Hermite blend whose tangents are the parameters minus their endpoint values. At
		// 0.5 the four weights are 0.5, 0.5, 0.125 and -0.125, so going from 0 to 10 with both
		// parameters equal to their endpoints gives 5.
		float v
		    = (2 * t3 -  3 * t2 + 1) * fStartV
		      + (-2 * t3 + 3 * t2)      * fEndV
		      + (t3 - 2 * t2 + fTime)    * (fSParamV - fStartV)
		      + (t3 - t2)             * (fEParamV - fEndV);
		return v;
	}

	public static int Hermite(float fTime, int fStartV, int fEndV, float fSParamV, float fEParamV)
	{
		return (int)Hermite (fTime, (float)fStartV, (float)fEndV, fSParamV, fEParamV);
	}
	
	
	public static float Bezier ( float fTime, float fStartT, float fStartV, float fEndT, float fEndV, float fSParamT, float fSParamV, float fEParamT, float fEParamV )
	{
		float t = fTime;
		if (t > 1) t = 1;
		if (t < 0) t = 0;
		
		// Target time on the keys' own frame axis; the search below looks for the curve parameter
		// whose time coordinate reaches it.
		float tt        = ( fEndT - fStartT ) * fTime + fStartT;
		float v         = fEndV;
		float v0        = 0.5f;
		float v1        = 0.5f;
		
		float t1, t2, t3;
		
		
		// Bisection in eight passes: the step starts at 0.25 and halves each pass, ending at
		// 1/512, and it assumes time rises along the curve. Control points are offsets added to
		// the endpoint times.
		for ( int i = 0; i < 8; ++i ) {
			t1 = 1.0f - v1;
			t2 = t1 * t1;
			t3 = t2 * t1;
			
			
			float res = t3 *          fStartT +
			            3 * t2 * v1 * (fSParamT + fStartT) +
			            3 * t1 * v1 * v1 * (fEParamT + fEndT) +
			            v1 * v1 * v1 * fEndT;
			
			v0 /= 2.0f;
			
			if ( res > tt ) {
				v1 -= v0;
			} else {
				v1 += v0;
			}
		}
		
		t1 = 1.0f - v1;
		t2 = t1 * t1;
		t3 = t2 * t1;
		
		// The same cubic Bernstein form, evaluated on the value axis at the parameter the search
		// found.
		v = t3 *          fStartV +
		    3 * t2 * v1 * (fSParamV + fStartV) +
		    3 * t1 * v1 * v1 * (fEParamV + fEndV) +
		    v1 * v1 * v1 * fEndV;
		return v;
	}
	
	public static float Interpolate<T>(SsCurveParams curve, float time, T startValue, T endValue, int startTime, int endTime )
	{
		switch(curve.Type)
		{
		case SsInterpolationType.Linear:
			return Linear(time, Convert.ToSingle(startValue), Convert.ToSingle(endValue));

		case SsInterpolationType.Hermite:
			return Hermite(time, Convert.ToSingle(startValue), Convert.ToSingle(endValue),curve.StartV, curve.EndV);

		case SsInterpolationType.Bezier:
			return Bezier(time, startTime, Convert.ToSingle(startValue),endTime, Convert.ToSingle(endValue),curve.StartT, curve.StartV, curve.EndT, curve.EndV);

		// An unknown curve type holds the start value.
		default:
			return Convert.ToSingle(startValue);
		}
	}
	public static int Interpolate(SsCurveParams curve, float time, int startValue, int endValue, int startTime, int endTime)
	{
		return (int)Interpolate<float>(curve,time,(float)startValue,(float)endValue,startTime,endTime);
	}	
	
	public static object InterpolateKeyValue(SsKeyFrameInterface prevKey, SsKeyFrameInterface nextKey, int time)
	{
		// A curve of none acts as a step: the previous value holds until the next key.
		if (prevKey.Curve.IsNone)
			return prevKey.ObjectValue;
		
		int prevTime = prevKey.Time;
		int nextTime = nextKey.Time;
		float t = 0;
		
		// Equal or reversed key times leave t at 0; otherwise keys at 10 and 20 with time 15 give
		// 0.5.
		if(prevTime < nextTime )
		{
			t = (float)(time - prevTime) / (float)(nextTime - prevTime);
		}
		
		// Values that don't implement SsInterpolatable go through Convert.ToSingle, so the result
		// is a boxed float.
		SsInterpolatable interpolatable = prevKey.ObjectValue as SsInterpolatable;
		if(interpolatable == null)
			return Interpolate(prevKey.Curve, t, prevKey.ObjectValue, nextKey.ObjectValue, prevTime, nextTime);
		else
			return interpolatable.GetInterpolated(prevKey.Curve, t ,(SsInterpolatable)prevKey.ObjectValue, (SsInterpolatable)nextKey.ObjectValue, prevTime, nextTime);
	}
}
