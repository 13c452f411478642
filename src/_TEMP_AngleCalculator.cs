/*
 * In Awake, measures how much sine and cosine change between consecutive 1-degree steps from 0 to
 * 2 degrees. It then logs an EqualityTest struct, copies it, increments the copy five times and
 * logs the copy.
 */
using UnityEngine;
using System;

public class _TEMP_AngleCalculator : MonoBehaviour
{
	private void Awake()
	{
		Vector2 previous = new Vector2( Mathf.Sin( 0 ), Mathf.Cos( 0 ) );
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		// Keeps the smallest change per axis over the steps from 0 to 1 and from 1 to 2 degrees.
		for ( int i = 1; i <= 2; i++ )
		{
			Vector2 next = new Vector2( Mathf.Sin( i * Mathf.Deg2Rad ), Mathf.Cos( i * Mathf.Deg2Rad ) );
			
			float xDiff = Mathf.Abs( next.x - previous.x );
			float yDiff = Mathf.Abs( next.y - previous.y );
			
			previous = next;
			
			if ( xDiff < minX )
				minX = xDiff;
			
			if ( yDiff < minY )
				minY = yDiff;
		}
		
		EqualityTest eq = new EqualityTest( 10, gameObject, 1.5f, TestCallback );
		// Struct assignment copies the value, so the increments change only eq2. eq.Log prints 10
		// and eq2.Log prints 15. Both calls run TestCallback, because the copy holds the same
		// delegate.
		EqualityTest eq2 = eq;
		eq.Log();
		for ( int i = 0; i < 5; i++ )
			eq2.Increment();
		eq2.Log();
	}
	
	protected void TestCallback()
	{
		Debug.Log("Callback Successful");
	}
}

/// <summary>
/// A value type holding an int, an object, a float and a callback. Log prints all four and invokes
/// the callback when it is set.
/// </summary>
public struct EqualityTest
{
	private int _integer;
	private GameObject _gameobject;
	private float _floatingPoint;
	private System.Action _callback;
	
	public EqualityTest( int i, GameObject g, float f, System.Action cb )
	{
		_integer = i;
		_gameobject = g;
		_floatingPoint = f;
		_callback = cb;
	}
	
	public void Log()
	{
		Debug.Log(_integer);
		Debug.Log(_gameobject);
		Debug.Log(_floatingPoint);
		Debug.Log(_callback);
		
		if ( _callback != null )
			_callback();
	}
	
	public void Increment()
	{
		_integer++;
	}
}
