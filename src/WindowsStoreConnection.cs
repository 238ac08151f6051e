/*
 * Static hook: GetLanguage raises GetLanguageEvent with a null sender and null arguments, only
 * when a handler is subscribed.
 */
using System;
 
public class WindowsStoreConnection
{
	public static event EventHandler GetLanguageEvent;
                
    public static string Language = string.Empty;
	
	public static void GetLanguage()
	{
		if (GetLanguageEvent != null)
        {
			GetLanguageEvent(null, null);
        }
	}
}
