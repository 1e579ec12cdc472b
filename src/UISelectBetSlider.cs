/*
 * Mirrors a slider's float value into a Text with default float formatting.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectBetSlider : MonoBehaviour
{
	public Text txt; 

	#region public interface

	public void  OnValueChanged(float value)
	{
		this.txt.text = value.ToString(); 
	}

	#endregion

}
