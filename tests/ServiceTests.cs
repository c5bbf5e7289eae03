using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ServiceTests
	{
		private static string Run(System.Action action)
		{
			StringWriter log = new StringWriter();
			Engine.Output = log;
			action();
			Engine.Output = System.Console.Out;
			return log.ToString();
		}

		[Fact]
		public void FacebookShareHandsTheLinkToFacebook()
		{
			FacebookManager facebook = TestData.Lay<FacebookManager>();
			string log = Run(() =>
			{
				facebook.Init();
				facebook.ShareLinkNotImage("http://www.fenbera.com/en/trapdagang/", "title", "text");
			});
			Assert.Contains("http://www.fenbera.com/en/trapdagang/", log);
		}

		[Fact]
		public void TapjoyConnectsAndTracksEvents()
		{
			TapjoyManager tapjoy = TestData.Lay<TapjoyManager>();
			string log = Run(() =>
			{
				tapjoy.Init();
				tapjoy.Tracking("boot", "boot-app_boot", 1);
			});
			Assert.True(TapjoyUnity.Tapjoy.IsConnected);
			Assert.Contains("boot-app_boot", log);
		}
	}
}
