/*
 * Wraps backend queries for a score ranking. FetchRanking loads the top 100 valid scores in
 * descending order, and FetchRank computes a position for a score. PostRanking writes the player's
 * score under their saved Guid, updating one record per user. FetchRanking and FetchRank report
 * nothing when their query fails.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;
namespace LansaNo.App
{
	/// <summary>
	/// ランキング管理クラス
	/// </summary>
	public class Ranking
	{
		public const int MaxRanking = 100;
		const float IntervalSec = 300f;
		const string ClassName = "Ranking";

		/// <summary>
		/// Cached backend record for this user, reused by later posts so the same row is updated.
		/// </summary>
		NCMB.NCMBObject _NCMBObject = null;

		public bool IsFetchData
		{
			get { return _RankingList.Count > 0; }
		}

		public class RankingData
		{
			public int Score { get; set; }
			public string Guid { get; set; } = null;
		}

		/// <summary>
		/// ランキングタリスト
		/// </summary>
		List<RankingData> _RankingList = new List<RankingData>(MaxRanking);
		/// <summary>
		/// ランキングタリスト
		/// </summary>
		public List<RankingData> RankingList
		{
			get { return _RankingList; }
		}
		/// <summary>
		/// 自身のランキング
		/// </summary>
		int _Rank = 0;
		/// <summary>
		/// 自身のランキング
		/// </summary>
		public int Rank
		{
			get { return _Rank; }
		}

		float _FetchTime = 0;
		bool _IsFetching = false;

		public void FetchRanking(UnityAction completed)
		{
			// The throttle applies only when this player's rank is beyond the top 100 and data is
			// loaded or a fetch is running; calls within 300 seconds of the last fetch then return
			// without calling completed. _Rank starts at 0, so every call refetches until
			// FetchRank succeeds.
			if (_Rank > MaxRanking)
			{
				if (_RankingList.Count > 0 || _IsFetching)
				{
					if (UnityEngine.Time.realtimeSinceStartup - _FetchTime < IntervalSec) { return; }
				}
			}

			_IsFetching = true;
			_FetchTime = UnityEngine.Time.realtimeSinceStartup;

			var query = new NCMB.NCMBQuery<NCMB.NCMBObject>(ClassName);
			query.OrderByDescending("Score");
			query.WhereEqualTo("Invalid", false);
			query.Limit = MaxRanking;
			query.FindAsync((List<NCMB.NCMBObject> objList, NCMB.NCMBException e) => {
				_IsFetching = false;
				// On error the cached list is kept unchanged.
				if (e == null)
				{
					_RankingList.Clear();
					foreach (var obj in objList)
					{
						var data = new RankingData();
						data.Score = Convert.ToInt32(obj["Score"]);
						data.Guid = obj["UserId"].ToString();
						_RankingList.Add(data);
					}

					completed?.Invoke();
				}
			});
		}

		/// <summary>
		/// 順位を取得
		/// </summary>
		/// <param name="score">スコア</param>
		/// <param name="completed">取得完了通知</param>
		public void FetchRank(int score, UnityAction<int> completed)
		{
			var query = new NCMB.NCMBQuery<NCMB.NCMBObject>(ClassName);
			query.WhereGreaterThan("Score", score);
			query.CountAsync((int count, NCMB.NCMBException e) => {
				if (e == null)
				{
					// Counts strictly higher scores: with two higher scores the rank is 3, and
					// equal scores share a rank.
					_Rank = count + 1;
					completed?.Invoke(_Rank);
				}
			});
		}

		/// <summary>
		/// ランキングの投稿
		/// </summary>
		/// <param name="score">スコア</param>
		/// <param name="success">投稿完了通知</param>
		/// <param name="failure">投稿失敗通知</param>
		public void PostRanking(int score, UnityAction success, UnityAction failure)
		{
			var save = SaveManager.Instance.Game;

			var SaveAsync = (UnityAction)(() => {
				if (_NCMBObject == null) { _NCMBObject = new NCMB.NCMBObject(ClassName); }
				_NCMBObject["Score"] = score;
				_NCMBObject["PlayCount"] = save.PlayCount;
				_NCMBObject["UserId"] = save.Guid;
				_NCMBObject["Invalid"] = false;
				_NCMBObject.SaveAsync(e => {
					if (e == null) { success?.Invoke(); }
					else { failure?.Invoke(); }
				});
			});

			if (_NCMBObject != null)
			{
				SaveAsync();
			}
			else
			{
				// With no cached record, this user's existing row is looked up first; if none is
				// found, SaveAsync creates a new object.
				var query = new NCMB.NCMBQuery<NCMB.NCMBObject>(ClassName);
				query.WhereEqualTo("UserId", save.Guid);
				query.Find((List<NCMB.NCMBObject> objs, NCMB.NCMBException e) => {
					if (e == null)
					{
						_NCMBObject = objs.Count > 0 ? objs[0] : null;
						SaveAsync();
					}
					else { failure?.Invoke(); }
				});
			}
		}

		/// <summary>
		/// ランキングデータを作成して追加
		/// </summary>
		/// <param name="score">スコア</param>
		void AddRankingData(int score)
		{
			var save = SaveManager.Instance.Game;
			var data = _RankingList.FirstOrDefault(d => d.Guid.Equals(save.Guid));
			if (data != null)
			{
				data.Score = score;
			}
			else
			{
				data = new RankingData();
				data.Score = score;
				data.Guid = save.Guid;
				_RankingList.Add(data);
			}

			// Sorts highest score first, then trims the list back to MaxRanking entries.
			_RankingList.Sort((a, b) => (b.Score - a.Score));
			while (_RankingList.Count > MaxRanking) { _RankingList.RemoveAt(_RankingList.Count - 1); }
		}
	}
}
