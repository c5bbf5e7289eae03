/*
 * Shop rows from the "shops" table, split by selling slot and by whether the item is claimed by
 * watching an ad. The four public getters all filter through one private method, and each call
 * builds a new array in table order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MasterData
{
	public class ShopData : DataBase
	{
		public readonly int shop_type;      // 売り場（SHOP_TYPE_～）
		public readonly int gimic_id;       // ギミックのid
		public readonly int cost;           // 必要なジュエルの数
		public readonly int count;          // 個数
		public readonly int weight;         // 抽選の重み（ランダム枠・NPCドロップ）
		public readonly int available_ad;   // 1:広告を見て受け取る
	}

	public class Shops : ManagerBase<Shops, ShopData>
	{
		public const int SHOP_TYPE_GAME_START_FIX = 1;      // ゲーム開始前の固定枠（0,1番）
		public const int SHOP_TYPE_GAME_START_RANDOM = 2;   // ゲーム開始前のランダム枠（2番）
		public const int SHOP_TYPE_NPC_DROP = 3;            // アイテムNPCのドロップ

		public Shops() : base("shops") { }

		/// <summary>
		/// ゲーム開始前の固定枠
		/// </summary>
		public static ShopData[] GetListForGameStartFix()
		{
			return GetsByShopType(SHOP_TYPE_GAME_START_FIX, -1);
		}

		/// <summary>
		/// ゲーム開始前のランダム枠の候補
		/// </summary>
		public static ShopData[] GetListForGameStartRandom()
		{
			return GetsByShopType(SHOP_TYPE_GAME_START_RANDOM, -1);
		}

		/// <summary>
		/// アイテムNPCのドロップ候補（広告付き）
		/// </summary>
		public static ShopData[] GetListForNpcWithAd()
		{
			return GetsByShopType(SHOP_TYPE_NPC_DROP, 1);
		}

		/// <summary>
		/// アイテムNPCのドロップ候補（広告なし）
		/// </summary>
		public static ShopData[] GetListForNpcWithoutAd()
		{
			return GetsByShopType(SHOP_TYPE_NPC_DROP, 0);
		}

		// availableAd: -1 は広告の有無を問わない
		private static ShopData[] GetsByShopType(int shopType, int availableAd)
		{
			List<ShopData> outputs = new List<ShopData>();
			var array = ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].shop_type != shopType)
				{
					continue;
				}
				// With availableAd 1, only rows whose available_ad is exactly 1 pass; with 0,
				// every other value passes, so rows of 0 and 2 both count as no-ad.
				if (availableAd == 1 && array[i].available_ad != 1)
				{
					continue;
				}
				if (availableAd == 0 && array[i].available_ad == 1)
				{
					continue;
				}
				outputs.Add(array[i]);
			}
			// For example, three drop rows with available_ad 1, 0 and 2 give one row with an ad
			// and two without; no match gives an empty array, not null.
			return outputs.ToArray();
		}
	}
}
