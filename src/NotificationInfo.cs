/*
 * Holds the settings for one local notification; subclasses supply the localized text.
 */
using UnityEngine;

public abstract class NotificationInfo : MonoBehaviour 
{
	public string flurryEventType;

	public abstract string GetLocalizedMessage();

	public bool isActive = true;
	public int delaySeconds = 10;
}
