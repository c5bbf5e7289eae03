/*
 * Tests two game objects on their own: each is laid alone with TestData.Lay, driven through its
 * methods and Engine.Step, and checked through its state data and its single Image or Text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class GameplayTypeTests
	{
		[Fact]
		public void AResetPieceKeepsItsGroundButLosesItsGimic()
		{
			MapPieceObject piece = TestData.Lay<MapPieceObject>();
			MapPieceStateData state = new MapPieceStateData { MapId = 1, IsExistGround = true, GimicId = 102, GimicBeatId = 2 };
			piece.Init(state);

			// Reset on the state got back from the piece changes the very object passed to Init:
			// the gimic goes to 0, while the map id and the beat id stay.
			piece.GetStateData().Reset();
			piece.SetBlock();

			Assert.Equal(1, state.MapId);
			Assert.Equal(0, state.GimicId);
			Assert.Equal(2, state.GimicBeatId);
			Assert.True(Engine.FindAll<Image>().Single().gameObject.activeSelf);
			state.BeatGimicReset();
			Assert.Equal(0, state.GimicBeatId);
		}

		[Fact]
		public void ValueCountingCountsUpToItsValue()
		{
			ValueCountingObject counter = TestData.Lay<ValueCountingObject>();
			counter.Init();
			counter.SetValue(250);
			Assert.False(counter.IsFinishCounting());

			// Runs up to 200 frames and stops early once counting ends; the text then shows
			// exactly 250.
			for (int i = 0; i < 200 && !counter.IsFinishCounting(); i++)
			{
				Engine.Step();
			}

			Assert.True(counter.IsFinishCounting());
			Assert.Equal("250", Engine.FindAll<Text>().Single().text);
		}
	}
}
