/*
 * Loads and switches stage areas. Awake finds the tile map, spawn point and camera children and
 * builds area 0. SetStage and RespawnStage store an area id in nextStage and run changeStage,
 * which waits for any running change, pauses, optionally fades out, rebuilds through
 * SetStageObject, unpauses, fades in and may start the area's arrival event. SetStageObject clears
 * each manager's objects, feeds the area's five CSV resources to the tile maps, places the player
 * and sets the camera bounds. IsChangingStage makes overlapping changes run one after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageManager : SingletonMonoBehaviour<StageManager>
{
    /// <summary>
    /// Order matches TILE_PATH, which Awake indexes as 0 to 4.
    /// </summary>
    enum TileType
    {
        TILE_BG,
        TILE_OVER_BG,
        TILE_STAGE,
        TILE_STAGE_GIMICK,
        TILE_SPAWN,
    }
    // ゲームオブジェクトの名前
    static readonly string[] TILE_PATH =
    {
        "TileMapBG",
        "TileMapBGOverLay",
        "TileMapStage",
        "TileMapStageGimick",
        "SpawnObjectRoot",
    };

		const string STAGE_RESOURCE_PATH = "Stages/";

		/// <summary>
		/// Serializable so m_Areas can be filled in the inspector; an area's index in m_Areas is
		/// the id passed to SetStage.
		/// </summary>
		[System.Serializable]
		public class AreaData
		{
			/// <summary>
			/// Resource name prefix: SetStageObject loads Stages/{header}_BG, _OverBG, _Ground,
			/// _Through and _Event.
			/// </summary>
			public string	AreaCsvHeader;
			public int		Width;
			public int		Height;
			public	GameEventManager.GameEventType ArriveEvent;
					
			public	 GameDataManager.GameFlagType EventTriggerFlag;
			public	bool			StartEventWhenTrue=true;

		}

		const string GAME_VIEW_PATH="GameView";

		public	float	m_ChipSize = 0.24f;

        public  Material m_ChipMaterial;

		// 別のエリアに移動するとき

		public bool IsChangingStage {get; private set;}
		/// <summary>
		/// -1 means no change pending; changeStage resets it after building.
		/// </summary>
		private int nextStage=-1;
		private TileMapManager	m_tileMapBG;
		private TileMapManager	m_tileMapOverBG;
		private TileMapManager	m_tileMapStage;
		private TileMapManager	m_tileMapStageGimick;
		private TilePutManager	m_tileSpawner;
		private CameraFollowFT	m_GameView;

		public int CurAreaID		// 現在のエリア
		{
			get { return m_curStage; }
		}
		private int m_curStage;

		public AreaData[] m_Areas;

		/// <summary>
		/// ゲーム開始時に呼ばれます
		/// </summary>
		void Awake()
		{
			GameObject tile;

			tile = gameObject.transform.FindChild(TILE_PATH[0]).gameObject;
			m_tileMapBG=tile.GetComponent<TileMapManager>();

			tile = gameObject.transform.FindChild(TILE_PATH[1]).gameObject;
			m_tileMapOverBG=tile.GetComponent<TileMapManager>();

			tile = gameObject.transform.FindChild(TILE_PATH[2]).gameObject;
			m_tileMapStage=tile.GetComponent<TileMapManager>();
			
			tile = gameObject.transform.FindChild(TILE_PATH[3]).gameObject;
			m_tileMapStageGimick=tile.GetComponent<TileMapManager>();

			tile = gameObject.transform.FindChild(TILE_PATH[4]).gameObject;
			m_tileSpawner=tile.GetComponent<TilePutManager>();

			tile = gameObject.transform.FindChild(GAME_VIEW_PATH).gameObject;
			m_GameView=tile.GetComponent<CameraFollowFT>();
			
			// Builds area 0 with no fade; since firstPlayerSet is then true, the starting point is
			// also saved as the respawn point.
			SetStage(0,false);
		}

		// ステージを切り替える
		public void SetStage(int id,bool withFadeOut=true)
		{
			// Ignores a repeated request for the id already pending.
			if (nextStage==id)  return;

			nextStage=id;

			StartCoroutine(changeStage(withFadeOut));
		}

			// リスポンドしたステージに移動させる
			public Coroutine RespawnStage()
			{
				// Skips SetStage's duplicate check and always fades; isDead makes SetStageObject
				// use the saved respawn point. The returned Coroutine lets callers yield until the
				// change ends.
				nextStage=SingletonMonoBehaviour<GameDataManager>.Instance.RespawnArea;

				return StartCoroutine(changeStage(true,true));
			}

		private IEnumerator changeStage(bool withFadeOut,bool isDead=false)
		{
			// Read before waiting, so a later SetStage that overwrites nextStage doesn't change
			// which area this run builds.
			int settingStageId=nextStage;

			while (IsChangingStage)
			{
				yield return null;
			}
			
			IsChangingStage=true;

			SingletonMonoBehaviour<SceneManager>.Instance.Pause();

			#region フェードアウト演出
			if (withFadeOut)
			{
				// フェードアウト
				Coroutine FadeOutProc = SingletonMonoBehaviour<MainUIManager>.Instance.FadeOut();
				if (FadeOutProc != null) yield return FadeOutProc;
			}
			#endregion

			// ステージ更新
			SetStageObject(settingStageId,isDead,!withFadeOut);

			// Reset before the wait, so a new request for the same id is accepted again from here
			// on.
			nextStage=-1;

			yield return SingletonMonoBehaviour<GameEventManager>.Instance.WaitForSecondRealTime(.5f);

			SingletonMonoBehaviour<SceneManager>.Instance.UnPause();
	
			#region フェードイン演出
			// フェードイン
			Coroutine FadeInProc = SingletonMonoBehaviour<MainUIManager>.Instance.FadeIn();
			if (FadeInProc != null) yield return FadeInProc;
			#endregion

			// Plays the arrival event when the flag equals StartEventWhenTrue; with
			// StartEventWhenTrue false, the event plays only while the flag is false.
			if(SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[m_Areas[settingStageId].EventTriggerFlag]==m_Areas[settingStageId].StartEventWhenTrue)
			{
				// イベント再生開始
				SingletonMonoBehaviour<GameEventManager>.Instance.PlayEvent(m_Areas[settingStageId].ArriveEvent);
			}

			// Cleared only after the event has started, so a waiting change can't begin before
			// that.
			IsChangingStage=false;
			yield break;
		}

		public void SetStageObject(int id,bool isDead,bool firstPlayerSet)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.KillAll();
			SingletonMonoBehaviour<ItemManager>.Instance.KillAll();
			SingletonMonoBehaviour<AttackManager>.Instance.KillAll();
			SingletonMonoBehaviour<EnemyManager>.Instance.KillAll();
			SingletonMonoBehaviour<EventObjectManager>.Instance.KillAll();
			SingletonMonoBehaviour<GimickManager>.Instance.KillAll();
			SingletonMonoBehaviour<PlayerAppearManager>.Instance.ClearPoint();
			/// 背景タイル
			TextAsset			tileDataBG = Resources.Load<TextAsset>(STAGE_RESOURCE_PATH+m_Areas[id].AreaCsvHeader+"_BG");
			m_tileMapBG.SetCSV(m_Areas[id].Width,m_Areas[id].Height,tileDataBG);

			/// 前景タイル
			TextAsset			tileDataOverBG = Resources.Load<TextAsset>(STAGE_RESOURCE_PATH+m_Areas[id].AreaCsvHeader+"_OverBG");
			m_tileMapOverBG.SetCSV(m_Areas[id].Width,m_Areas[id].Height,tileDataOverBG);
		
		
			/// 判定用可視化タイル
			TextAsset			tileDataStage = Resources.Load<TextAsset>(STAGE_RESOURCE_PATH+m_Areas[id].AreaCsvHeader+"_Ground");
			m_tileMapStage.SetCSV(m_Areas[id].Width,m_Areas[id].Height,tileDataStage);

			/// 仕掛けタイル 
			TextAsset			tileDataStageGimick = Resources.Load<TextAsset>(STAGE_RESOURCE_PATH+m_Areas[id].AreaCsvHeader+"_Through");
			m_tileMapStageGimick.SetCSV(m_Areas[id].Width,m_Areas[id].Height,tileDataStageGimick);

			/// 生成ポイントタイル 
			TextAsset			tileDataSpawner = Resources.Load<TextAsset>(STAGE_RESOURCE_PATH+m_Areas[id].AreaCsvHeader+"_Event");
			// Spawn points take no size; only the tile maps get Width and Height.
			m_tileSpawner.SetCSV(tileDataSpawner);

			// プレイヤーを有効化
			SingletonMonoBehaviour<GameDataManager>.Instance.SetPlayer();

			SingletonMonoBehaviour<GameDataManager>.Instance.Player.gameObject.SetActive(true);


			// m_curStage still holds the area being left, since it is set to id only at the end,
			// so appear points are looked up with the previous area; on the first call it is 0.
			if (!isDead)
			{
				SingletonMonoBehaviour<PlayerAppearManager>.Instance.SetPointChildren(m_curStage);
				SingletonMonoBehaviour<GameDataManager>.Instance.Player.ResetPlayer(SingletonMonoBehaviour<PlayerAppearManager>.Instance.GetPoint(m_curStage), SingletonMonoBehaviour<GameDataManager>.Instance.Player.IsDirectionRight);
				
				// firstPlayerSet is !withFadeOut from changeStage, so only unfaded changes record
				// the respawn area, point and direction.
				if (firstPlayerSet)
				{
					SingletonMonoBehaviour<GameDataManager>.Instance.SetRespawn(id,SingletonMonoBehaviour<PlayerAppearManager>.Instance.GetPoint(m_curStage),SingletonMonoBehaviour<GameDataManager>.Instance.Player.IsDirectionRight);
				}
			}
			else
			{
				SingletonMonoBehaviour<PlayerAppearManager>.Instance.SetRespawnPointChildren();
				SingletonMonoBehaviour<GameDataManager>.Instance.Player.ResetPlayer(SingletonMonoBehaviour<GameDataManager>.Instance.RespawnPosition, SingletonMonoBehaviour<GameDataManager>.Instance.RespawnDirRight);
			}

			// マップ範囲
			m_GameView.CameraZone=new Vector4[1];
			// Derived from the area size in chips: Width 40 and Height 20 give (1.5, -17.5, 38.5,
			// -2.5); y is negative because the tile maps lay rows downward.
			m_GameView.CameraZone[0]= new Vector4(1.5f,-(m_Areas[id].Height-2.5f),m_Areas[id].Width-1.5f,-2.5f);

			// 現在エリアID保存
			m_curStage	= id;
		}
}
