/*
 * Loads each master table into a row array and an id index, from a JSON resource that its subclass
 * constructor names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MasterData
{
	/// <summary>
	/// マスターデータの1行
	/// </summary>
	public class DataBase
	{
		public readonly int id;     // id
	}

	/// <summary>
	/// マスターデータのテーブル
	/// Resources "MasterData/{テーブル名}" のJSON(行の配列)を読み込み、静的に提供する
	/// </summary>
	public class ManagerBase<TManager, TData> where TData : DataBase
	{
		private const string RESOURCE_PATH = "MasterData/";

		/// <summary>
		/// Static fields exist once per closed generic type, so each table has its own rows; they
		/// stay empty until a constructor runs.
		/// </summary>
		private static TData[] m_Datas = new TData[0];
		private static Dictionary<int, TData> m_Index = new Dictionary<int, TData>();

		public ManagerBase(string tableName)
		{
			TextAsset textAsset = Resources.Load<TextAsset>(RESOURCE_PATH + tableName);
			if (textAsset == null)
			{
				Debug.LogError("MasterData not found : " + tableName);
				m_Datas = new TData[0];
			}
			else
			{
				m_Datas = JsonUtil.GetDeserialize<TData[]>(textAsset.text);
			}

			// With duplicate ids the later row wins in the index, while ToArray keeps both.
			m_Index = new Dictionary<int, TData>();
			for (int i = 0; i < m_Datas.Length; i++)
			{
				m_Index[m_Datas[i].id] = m_Datas[i];
			}
		}

		public static TData[] ToArray()
		{
			return m_Datas;
		}

		public static TData Get(int id)
		{
			TData data;
			if (m_Index.TryGetValue(id, out data))
			{
				return data;
			}
			return null;
		}

		public static int Count()
		{
			return m_Datas.Length;
		}
	}
}
