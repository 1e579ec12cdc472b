/*
 * Logs "On" or "Off" according to the toggle state passed to SwitchLabel.
 */
using UnityEngine;

public class UISettiingsToggle : MonoBehaviour
{
	#region public interface

	public void SwitchLabel(bool isOn)
	{
		if (isOn)
		{
			TFUtils.TFLog("On");
		}
		else
		{
			TFUtils.TFLog("Off");
		}
	}

	#endregion
}
