/*
 * Each GUI pass reads free and total memory from GetFreeMemoryWrapper and shows them on a button
 * in whole megabytes, or "unknown" when free memory reads -1.
 */
using UnityEngine;

public class GetFreeMemoryPluginTester : MonoBehaviour
{
	private string text;
	
	public void OnGUI()
	{
		int freeMem = GetFreeMemoryWrapper.GetFreeMemoryBytes();
		int totalMem = GetFreeMemoryWrapper.GetTotalMemoryBytes();
		if (freeMem == -1)
		{
			text = "free memory: unknown";
		}
		else
		{
			text = "free memory: " + (freeMem / 1024 / 1024) + "MB from " + (totalMem / 1024 / 1024) + "MB";
		}
		GUI.Button(new Rect(100, 250, 400, 50), text);
	}
}
