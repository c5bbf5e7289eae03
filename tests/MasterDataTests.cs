/*
 * Checks the master-data tables against the small tables that TestData.UseTestTables loads. Each
 * constructor loads the tables and creates the table objects the tests query. xUnit makes a new
 * instance for every test, so each test starts from freshly loaded tables.
 */
using System.Linq;
using MasterData;
using Xunit;

namespace Tests
{
	public class MasterDataTests
	{
		public MasterDataTests()
		{
			TestData.UseTestTables();
			new StageBeats();
			new StageWaveDetails();
			new StageNpcs();
		}

		[Fact]
		public void BeatsOfAStageAppearFromTheirWaveOn()
		{
			// Beats add up by wave: wave 1 gives beat 1 and wave 2 gives beats 1 and 2. An unknown
			// stage gives an empty result, not null.
			Assert.Equal(new[] { 1 }, StageBeats.GetsByStageIdWithWave(1, 1).Select(b => b.id));
			Assert.Equal(new[] { 1, 2 }, StageBeats.GetsByStageIdWithWave(1, 2).Select(b => b.id));
			Assert.Equal(new[] { 1, 2 }, StageBeats.GetsByStageId(1).Select(b => b.id));
			Assert.Empty(StageBeats.GetsByStageIdWithWave(3, 9));
		}

		[Fact]
		public void WaveDetailsAreFoundByWaveAndNpcsById()
		{
			StageWaveDetailData[] details = StageWaveDetails.GetsByStageWaveId(1);
			Assert.Equal(new[] { 1, 2 }, details.Select(d => d.wave_order));
			Assert.Equal(1.5f, details[0].npc_spawn_delay);
			// Count covers the details of every wave, 3 in all, not only the 2 of wave 1.
			Assert.Equal(3, StageWaveDetails.Count());

			StageNpcData npc = StageNpcs.Get(details[1].stage_npc_id1);
			Assert.Equal(2, npc.npc_id);
			Assert.Equal(1, npc.npc_vehicle_id);
			// A missing id gives null.
			Assert.Null(StageNpcs.Get(99));
		}
	}
}

namespace Tests
{
	public class GameTableTests
	{
		public GameTableTests()
		{
			TestData.UseTestTables();
			new Shops();
			new GameDefines();
		}

		[Fact]
		public void ShopListsSplitByPlaceAndAd()
		{
			// The four lists split the shop rows by where each is offered and whether it needs an
			// ad.
			Assert.Equal(new[] { 401, 405 }, Shops.GetListForGameStartFix().Select(s => s.gimic_id));
			Assert.Equal(new[] { 201 }, Shops.GetListForGameStartRandom().Select(s => s.gimic_id));
			Assert.Equal(new[] { 404 }, Shops.GetListForNpcWithAd().Select(s => s.gimic_id));
			Assert.Equal(new[] { 403 }, Shops.GetListForNpcWithoutAd().Select(s => s.gimic_id));
		}

		[Fact]
		public void GameDefinesAnswerByKey()
		{
			Assert.Equal(30, GameDefines.GetByKey("KEY_CREATE_USER_GET_JEWEL"));
			// A missing key gives 0 rather than an exception.
			Assert.Equal(0, GameDefines.GetByKey("KEY_NOT_THERE"));
		}
	}
}
