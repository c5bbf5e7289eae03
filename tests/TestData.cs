using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// The tables a test ships, read through the game's own master-data loader.
	public static class TestData
	{
		public static void UseTestTables()
		{
			Engine.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Data");
		}
	}
}
