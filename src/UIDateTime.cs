/*
 * Formats a DateTime or TimeSpan as zero-padded fields joined by colons, from the chosen precision
 * down to seconds, after an optional prefix. Text is rebuilt only when the seconds field differs
 * from the last drawn value, reusing one StringBuilder.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIDateTime : MonoBehaviour
{
	public Text time;
	public UIDateTimePrecision precision;

	protected StringBuilder _builder;
	protected int _previousSeconds;
	protected string _prefix;
	
	private void Awake()
	{
		_builder = new StringBuilder(8);
	}
	
	public void UpdateTime(System.DateTime dt)
	{
		if(dt.Second == _previousSeconds) {
			return;
		}
		_previousSeconds = dt.Second;
		
		_builder.Length = 0;

		if(!string.IsNullOrEmpty(_prefix)) {
			_builder.Append(_prefix);
		}
		
		int p = (int)precision;
		// Each field is added when precision's value is at least that field's value, so a
		// precision at or above HOUR and MINUTE but below DAY turns 1h 5m 3s into 01:05:03.
		if(p >= (int)UIDateTimePrecision.DAY) {
			AddTime(dt.Day);
			_builder.Append(':');
		}
		if(p >= (int)UIDateTimePrecision.HOUR) {
			AddTime(dt.Hour);
			_builder.Append(':');
		}
		if(p >= (int)UIDateTimePrecision.MINUTE) {
			AddTime(dt.Minute);
			_builder.Append(':');
		}
		AddTime(dt.Second);
		
		time.text = _builder.ToString();
	}

	public void UpdateTime(System.TimeSpan ts)
	{
		if(ts.Seconds == _previousSeconds) {
			return;
		}
		_previousSeconds = ts.Seconds;
		
		_builder.Length = 0;

		if(!string.IsNullOrEmpty(_prefix)) {
			_builder.Append(_prefix);
		}
		
		int p = (int)precision;
		if(p >= (int)UIDateTimePrecision.DAY) {
			// TimeSpan components are used, so hours stay 0 to 23 and whole days appear only in
			// the day field.
			AddTime(ts.Days);
			_builder.Append(':');
		}
		if(p >= (int)UIDateTimePrecision.HOUR) {
			AddTime(ts.Hours);
			_builder.Append(':');
		}
		if(p >= (int)UIDateTimePrecision.MINUTE) {
			AddTime(ts.Minutes);
			_builder.Append(':');
		}
		AddTime(ts.Seconds);
		
		time.text = _builder.ToString();
	}

	public void SetPrefix(string p)
	{
		_prefix = p;
	}

	public void SetText(string text)
	{
		time.text = text;
	}

	protected void AddTime(int t)
	{
		// Pads single digits to two; a negative gets a '0' and is then clamped, e.g. -3 becomes
		// 00, while 120 stays 120.
		if(t < 10) {
			_builder.Append('0');
		}
		
		_builder.Append(Mathf.Max(t, 0));
	}
}
