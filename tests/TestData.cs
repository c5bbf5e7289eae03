using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class TestData
	{
		// The tables a test ships, read through the game's own master-data loader.
		public static void UseTestTables()
		{
			// Master tables are read from the Data folder beside the test assembly.
			Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Data");
		}

		// One object laid out as a scene would hold it (its fields blank-filled), woken and returned.
		public static T Lay<T>() where T : Component
		{
			// Resetting first leaves only the newly laid object for First to find.
			Engine.Reset();
			Engine.RegisterScene("Test", () => Engine.Lay(typeof(T).Name, typeof(T)));
			Engine.LoadScene("Test");
			return Engine.FindAll<T>().First();
		}
	}
}
