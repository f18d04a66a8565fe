/*
 * Shows a level as a row of bars switched on or off. Setting FillAmount clamps the value to 0..1
 * and redraws at once, and Start draws the serialized value.
 */
using VALVAVEL.Atributes;
using System.Collections.Generic;
using UnityEngine;

public class SliderSprite : MonoBehaviour {
	[SerializeField]
	List<GameObject> bars;
	[SerializeField,Range(0,1)]
	float fillAmount;
	public float FillAmount
	{
		get { return fillAmount; }
		set { fillAmount = Mathf.Clamp(value, 0, 1); CalculateFillAmount(); }
	}

	private void Start()
	{
		CalculateFillAmount();
	}

	[Button]
	public void CalculateFillAmount()
	{
		float relleno = 0;
		for (int i = 0; i < bars.Count; i++)
		{
			
			// Computed, not summed: ten steps of 0.1 add up to a little over 1.
			relleno = (i + 1f) / bars.Count;
			// With four bars and a fill of 0.6, bars 0 (0.25) and 1 (0.5) show, and bar 2 (0.75)
			// hides.
			if (relleno <= fillAmount)
			{
				bars[i].SetActive(true);
			}
			else
			{
				bars[i].SetActive(false);
			}
		}
	}
}
