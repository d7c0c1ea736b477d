using UnityEngine;

[System.Serializable]
public class QualityEntry
{
	public int requiredMemory;
	public string name;
}

public class Quality : MonoBehaviour
{
	public int editorQuality = -1;
	public int minFreeMemory = 4;
	public QualityEntry[] qualitySettings = new QualityEntry[0]; // set from inspector
	
	public int checkEachNFrames = 100;
	
	private QualityEntry currentQuality;
	
	private int lastFreeMem = -99;
	
	public void Awake()
	{
		SetQualityByResolution();
	}
	
	/// <summary>
	/// Picks level 2 above 1024 pixels of width and level 1 otherwise, so qualitySettings needs at
	/// least three entries.
	/// </summary>
	private void SetQualityByResolution()
	{
		if (Screen.width > 1024)
		{
			ApplyQuality(2);
		}
		else
		{
			ApplyQuality(1);
		}
	}
		
	public void Update()
	{
		if (Time.frameCount % checkEachNFrames == 0) AutoQuality();
	}

	private void AutoQuality()
	{
		// Stays at the lowest level when the reported memory is zero or negative.
		int qualityToApply = 0;
		
		int freeMem = GetFreeMemoryWrapper.GetFreeMemoryBytes();
		// not free device memory but how much we are allowed
		
		// no need to update frequently unless value has changed
		if (freeMem == lastFreeMem)
		{
			return;
		}
		lastFreeMem = freeMem;

		if (freeMem > 0)
		{
			// Bytes to MB, e.g. 268435456 becomes 256.
			freeMem = freeMem / 1024 / 1024;
			qualityToApply = GetQualityByFreeMB(freeMem);
		}
		
		if (editorQuality != -1 && Application.isEditor)
		{
			qualityToApply = editorQuality;
			Debug.LogWarning("overriding editor quality to: " + qualityToApply);
		}
		
		ApplyQuality(qualityToApply);
	}
	
	/// <summary>
	/// The index must be valid both for Unity's quality levels and for qualitySettings.
	/// </summary>
	private void ApplyQuality(int _quality)
	{
		QualitySettings.SetQualityLevel(_quality);
		currentQuality = qualitySettings[_quality];
	}
	
	/// <summary>
	/// Example with requiredMemory 10, 40 and 80, minFreeMemory 4, 60 MB free and current entry 40:
	/// available = 56 + 30 = 86. That is not below 30 or 70, so 2 is returned.
	/// </summary>
	private int GetQualityByFreeMB(int _freeMemMB)
	{
		// a quality entry has a minimum memory requirement, so we start increasing the quality of our selection
		// as soon as we've reached that threshold
		int memory = qualitySettings[0].requiredMemory; // compare to lowestquality

		int availableMemory = _freeMemMB - minFreeMemory;
		// already taken by engine
		if (currentQuality != null)
		{
			availableMemory += currentQuality.requiredMemory - memory;
		}
		
		// start at second quality
		for (int i = 1; i < qualitySettings.Length; i++)
		{
			if (availableMemory < qualitySettings[i].requiredMemory - memory)
			{
				return Mathf.Max(0, i - 1);
			}
		}
		return qualitySettings.Length - 1; // take the highest
	}
	
	public enum DeviceTypeEnum
	{
		Unknown, // error during query
        Android,
		IPhone,
		IPad,
		WebPlayer,
		Amazon,
		GooglePlay,
		EditorMode
	}
	
	public static DeviceTypeEnum GetDeviceType()
	{
		return DeviceTypeEnum.GooglePlay;
	}
	
	private static bool IsScreen(int _width, int _height)
	{
		// Matches the size in either orientation.
		return Screen.width == _width && Screen.height == _height || Screen.width == _height && Screen.height == _width;
	}
}
