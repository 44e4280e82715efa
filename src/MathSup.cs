/*
 * Fixed-point helpers where 1000 stands for 1.0.
 */
using UnityEngine;

public class MathSup
{
	public const int shift = 1000;
	public const int ZeroOne = 100;
	public const int One = 1000;

	public static int FloatToInt( float fNum )
	{
		// Rounds toward positive infinity: 2.3 gives 3, and -2.3 gives -2.
		int ret = ( int )fNum;
		float tmp = fNum - ret;
		if( tmp > 0.0f ){
			ret++;
		}
		return ret;
	}

	public static float FxToFloat( int num )
	{
		return ( float )num / (float)shift;
	}

	public static int IntMulFX( int intNum, int fxNum )
	{
		// For example, 7 times fx 1500 is 10.5, which rounds up to 11.
		return FloatToInt(intNum * FxToFloat( fxNum ));
	}

	public static int Repeat( int intNum, int length )
	{
		if( intNum < 0 ) {
			// Wraps by one step only: any negative gives length-1, and anything at or above length
			// gives 0.
			intNum = length - 1;
		} else if( intNum >= length ) {
			intNum = 0;
		}
		return intNum;
	}
}
