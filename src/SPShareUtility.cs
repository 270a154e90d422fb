/*
 * Routes a share by runtime platform: iPhone forwards the message and texture to the iOS social
 * manager and drops the caption, while other platforms do nothing.
 */
using UnityEngine;

public class SPShareUtility{

	public static void ShareMedia (string caption, string message) {
		ShareMedia (caption, message, null);
	}

	public static void ShareMedia (string caption, string message, Texture2D texture) {
		switch (Application.platform) {
		case RuntimePlatform.Android:
			break;
		case RuntimePlatform.IPhonePlayer:
			SA_Singleton<MSPIOSSocialManager>.instance.ShareMedia(message, texture);
			break;
		}
	}
}
