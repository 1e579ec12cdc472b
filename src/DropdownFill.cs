/*
 * Adds a Birth year prompt and then every year from firstValue to lastValue inclusive to the
 * dropdown; for example, 1990 and 1992 add the prompt, 1990, 1991 and 1992.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;

public class DropdownFill : MonoBehaviour {

	public Dropdown dropdown;
	public int firstValue;
	public int lastValue;

	void Start () {
		//Fill birth year options

		int numberElements = lastValue - firstValue + 1;

		List<string> items = new List<string>(numberElements);
		items.Add("Birth year");

		for (int i = 0; i < numberElements; i++) 
		{
			string element = (i + firstValue).ToString ();
			items.Add(element);
		}

		dropdown.AddOptions(items);
	}
}
