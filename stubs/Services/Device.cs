// Stand-in for the social, mail, notification and native plug-ins (Prime31's Etcetera, Facebook, Twitter, a date-time
// binding, the iOS keyboard): none is available on this device.
using UnityEngine;

public class Etcetera : MonoBehaviour
{
	public void RegisterForNotifications() { Debug.Log("Etcetera: notifications not available"); }
	public void UnregisterForNotifications() { Debug.Log("Etcetera: notifications not available"); }
	// False: no mail account on the device.
	public bool EmailComposer() { return false; }
}

public class FacebookPlugin : MonoBehaviour { }
public class TwitterPlugin : MonoBehaviour { }

public class DateTimeBinding : MonoBehaviour
{
	static DateTimeBinding m_instance;
	public static DateTimeBinding instance { get { return m_instance != null ? m_instance : (m_instance = Services.Make<DateTimeBinding>()); } }
	// The device's clock is set automatically: no warning to show.
	public bool showMessage;
	string title = "", message = "";
	public void SetMessage(string title, string message, string yes, string no) { this.title = title; this.message = message; }
	public void ShowMessage() { Debug.Log("DateTimeBinding: " + title + " " + message); }
}

public enum iPhoneKeyboardType { Default }

public class iPhoneKeyboard
{
	public string text;
	public bool active;
	public bool done;
	// No on-screen keyboard here: it never opens.
	public static iPhoneKeyboard Open(string text, iPhoneKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
	{
		return new iPhoneKeyboard { text = text };
	}
}
