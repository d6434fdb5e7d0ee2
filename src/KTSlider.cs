/*
 * Keeps a value clamped to 0..maxValue and raises events when it drops below 30% and 20% of the
 * maximum and when it reaches zero. Every change passes through SetValue, whose below-mark flags
 * make each event fire once per crossing.
 */
using UnityEngine;
using System;

public class KTSlider : MonoBehaviour
{
	public float value;
	public float maxValue;
	
	public event Action SliderEmpty;
	public event Action SliderLessThan20;
	public event Action SliderLessThan30;
	
	bool isEmpty;
	bool isBelow20;
	bool isBelow30;
	
	/// <summary>
	/// Sets the maximum before the value so the clamp uses the new limit. Starting full also clears
	/// every below-mark flag.
	/// </summary>
	public void Init(float max)
	{
		maxValue = max;
		SetValue(max);
	}
	
	public void DecrementSliderValue(float decValue)
	{
		SetValue(value - decValue);
	}
	
	public void IncrementSliderValue(float incValue)
	{
		SetValue(value + incValue);
	}
	
	public void Refill()
	{
		SetValue(maxValue);
	}
	
	public void IncrementCurrentHealth(float healValue)
	{
		IncrementSliderValue(healValue);
	}
	
	void SetValue(float newValue)
	{
		value = Mathf.Clamp(newValue, 0, maxValue);
		
		// With maxValue 100, a drop from 35 to 0 raises LessThan30, LessThan20 and Empty, in that
		// order. A drop from 25 to 15 raises only LessThan20.
		if(Crossed(value < maxValue*0.3f, ref isBelow30) && SliderLessThan30 != null)
		{
			SliderLessThan30();
		}
		if(Crossed(value < maxValue*0.2f, ref isBelow20) && SliderLessThan20 != null)
		{
			SliderLessThan20();
		}
		if(Crossed(value <= 0, ref isEmpty) && SliderEmpty != null)
		{
			SliderEmpty();
		}
	}
	
	// True only on the change that takes the value below its mark; rising above it re-arms it.
	static bool Crossed(bool isBelow, ref bool wasBelow)
	{
		var crossed = isBelow && !wasBelow;
		wasBelow = isBelow;
		return crossed;
	}
}
