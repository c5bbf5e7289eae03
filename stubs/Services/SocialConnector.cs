// Stand-in for the native share sheet plugin (SocialConnector: the Android/iOS share intent).
// It prints the text, image and url it was asked to share, then "closes" on the next frame and calls the close callback.
using System;

namespace SocialConnector
{
	public static class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl, Action onClosed)
		{
			UnityEngine.Debug.Log(string.Format("[ShareSheet] share text=\"{0}\" image=\"{1}\" url=\"{2}\"", text, textureUrl, url));
			UnityEngine.Engine.RunNextFrame(() =>
			{
				UnityEngine.Debug.Log("[ShareSheet] closed");
				if (onClosed != null)
				{
					onClosed();
				}
			});
		}
	}
}
