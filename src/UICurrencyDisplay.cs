/*
 * Shows a currency amount that a Counter moves toward the live value each frame, rewriting the
 * text only on frames where the counter reports a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrencyDisplay : MonoBehaviour
{
	public Text currencyCount;

	protected Currency _currency;
	protected Counter _counter;

	public void Initialize(Currency c)
	{
		_currency = c;
		_counter = new Counter(0.5f, 1);
		// Starting at the current amount skips an initial count-up from zero.
		_counter.count = _currency.amount;
		currencyCount.text = ((int)_counter.count).ToString();
	}
	
	private void Update()
	{
		if(_currency == null) {
			return;
		}
		
		_counter.target = _currency.amount;
		if(!_counter.Update()) {
			return;
		}
		
		currencyCount.text = ((int)_counter.count).ToString();
	}
}
