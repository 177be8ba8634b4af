// Stand-in for the SocialConnector sharing plug-in: there is no phone share sheet here, so it prints
// what would be posted.
using System;

public class SocialConnector {
	public enum ServiceType { Twitter }

	public static void PostMessage (ServiceType type, string message, string url, string imagePath) {
		Console.WriteLine ("share (" + type + "): " + message.Replace ("\n", " ") + " " + url + " [" + imagePath + "]");
	}
}
