/*
 * Holds the stage map as a 15 x 4 grid of map pieces stored row-major in m_MapPieceObjects, so a
 * cell (x, y) is index x + y * 15. LoadMapData decrypts the stage JSON and writes each piece's
 * state, and DeployMapPieceObjects then reads that state to place the pieces and their gimic
 * objects, so it has to run after loading. Grid cells are converted to and from local positions at
 * 138 x 210 units per cell, with rows going downward as negative y. Monster spawn points sit in
 * column 14, and beat gimics are placed by weighted random over four column bands. Init caches the
 * cursor that SetPositionMapEnableObject uses.
 */
using UnityEngine;
using System;
using System.Linq;
using Util;
using Define = Constant.Define;
using GameState = Constant.Define.GameState;
using Colorful;
using MapDefine = Constant.MapGimic;
using EnemyCharacter = Constant.EnemyCharacter;
using DamageType = Constant.DamageType;
using RankType = Constant.RankType;
using Blur = UnityStandardAssets.ImageEffects.Blur;

public class MapViewController : MonoBehaviour
{
    /// <summary>
    /// Cell width in local units: GetMapPiecePosition multiplies a column by it and GetMapPoint
    /// divides by it, so x 300 falls in column 2 (300 / 138 = 2.17).
    /// </summary>
    public const float MAP_PIECE_WIDTH = 138f; // x축 충돌 체크.
    public const float MAP_PIECE_HEIGHT = 210f; // y축 충돌 체크.
    /// <summary>
    /// Column count used in every flat index in this class (index = x + y * 15); a full grid is 15
    /// x 4 = 60 entries.
    /// </summary>
    public const int MAP_MAX_WIDTH_CAPACITY = 15;
    public const int MAP_MAX_HEIGHT_CAPACITY = 4;

    public const int SCREEN_SHOW_WIDTH_CAPACITY = 14;
    public const int SCREEN_SHOW_HEIGHT_CAPACITY = 4;

    /// <summary>
    /// Pieces in row-major order: entry i is column i % 15, row i / 15, so entry 17 is cell (2, 1).
    /// </summary>
    [SerializeField]
    private MapPieceObject[] m_MapPieceObjects;

    private MapCursorObject m_MapCursorObject;

    /// <summary>
    /// The stage map id fills the placeholder, so id 3 loads the resource "Data/MapData/Stage3".
    /// </summary>
    private readonly string MAP_INFO_FILE_FORMAT = "Data/MapData/Stage{0}";
    /// <summary>
    /// One spawn cell per row, all in the last column; GetNpcSpawnPoint reads this with 1-based
    /// positions, so position 1 is row 0 and position 4 is row 3.
    /// </summary>
    private readonly IntVector2[] SPAWN_POINTS =
    {
        new IntVector2(14, 0),
        new IntVector2(14, 1),
        new IntVector2(14, 2),
        new IntVector2(14, 3),
    };

    /// <summary>
    /// Areas A to D cover columns 1-3, 4-5, 6-7 and 8-9 over all four rows; column 0 and columns
    /// 10-14 belong to no area, so GetPointDeployBeatGimic never picks them.
    /// </summary>
    private readonly IntVector2[] AREA_A =
    {
        new IntVector2(1, 0),
        new IntVector2(1, 1),
        new IntVector2(1, 2),
        new IntVector2(1, 3),

        new IntVector2(2, 0),
        new IntVector2(2, 1),
        new IntVector2(2, 2),
        new IntVector2(2, 3),

        new IntVector2(3, 0),
        new IntVector2(3, 1),
        new IntVector2(3, 2),
        new IntVector2(3, 3),
    };

    private readonly IntVector2[] AREA_B =
    {
        new IntVector2(4, 0),
        new IntVector2(4, 1),
        new IntVector2(4, 2),
        new IntVector2(4, 3),

        new IntVector2(5, 0),
        new IntVector2(5, 1),
        new IntVector2(5, 2),
        new IntVector2(5, 3),
    };

    private readonly IntVector2[] AREA_C =
    {
        new IntVector2(6, 0),
        new IntVector2(6, 1),
        new IntVector2(6, 2),
        new IntVector2(6, 3),

        new IntVector2(7, 0),
        new IntVector2(7, 1),
        new IntVector2(7, 2),
        new IntVector2(7, 3),
    };

    private readonly IntVector2[] AREA_D =
    {
        new IntVector2(8, 0),
        new IntVector2(8, 1),
        new IntVector2(8, 2),
        new IntVector2(8, 3),

        new IntVector2(9, 0),
        new IntVector2(9, 1),
        new IntVector2(9, 2),
        new IntVector2(9, 3),
    };

    /// <summary>
    /// m_MapCursorObject is set only here, so this has to run before SetPositionMapEnableObject
    /// touches the cursor.
    /// </summary>
    public void Init()
    {
        m_MapCursorObject = Singleton<ViewControllerManager>.Instance.MapCursorViewController.GetMapCursorObject();
    }

    /// <summary>
    /// 기믹을 설치할 수 있는지 검사하여 활성 여부를 작용시킨다.
    /// </summary>
    /// <param name="touchPosition"></param>
    /// <param name="useGimicData"></param>
    public void SetPositionMapEnableObject(Vector3 touchPosition, MasterData.GimicData useGimicData)
    {
        Vector2 touchScreenPosition = Singleton<CanvasManager>.Instance.GetConvertTouchPosition(touchPosition);
        // The fixed offsets move the canvas-converted touch into the space GetMapPoint expects,
        // where x grows right from the grid origin and rows go down as negative y.
        touchScreenPosition.x += 949.0f;
        touchScreenPosition.y -= 545.0f;

        IntVector2 pt = GetMapPoint(touchScreenPosition);
        // Outside the grid, and in column 0, the cursor is hidden and not moved; it is only shown
        // over columns 1-14.
        if (IsOutOfRangeArray(pt))
        {
            if (m_MapCursorObject.gameObject.activeSelf)
            {
                m_MapCursorObject.SetActiveObject(false);
            }
            return;
        }

        if (pt.x == 0)
        {
            if (m_MapCursorObject.gameObject.activeSelf)
            {
                m_MapCursorObject.SetActiveObject(false);
            }
            return;
        }

        // The cursor is placed before it is activated, so it never shows at a stale cell.
        m_MapCursorObject.SetCursor(pt, useGimicData.id);
        if (!m_MapCursorObject.gameObject.activeSelf)
        {
            m_MapCursorObject.SetActiveObject(true);
        }
    }

    /// <summary>
    /// With isNewPlay every piece gets fresh state from the file; otherwise every column except
    /// column 0 is reset from the file and column-0 pieces are re-initialised with the state they
    /// already hold.
    /// </summary>
    public void LoadMapData(bool isNewPlay)
    {
        // json 파일에서 맵정보를 얻는다.
        Singleton<StageManager>.Instance.SetMapId();

        int stageMapId = Singleton<StageManager>.Instance.GetStageMapId();
        string fileName = string.Format(MAP_INFO_FILE_FORMAT, stageMapId);
        try
        {
            // Resources.Load gives null for a missing file, so ta.text then throws; any exception
            // here is only logged, and pieces after the failing point keep their previous state.
            TextAsset ta = Resources.Load<TextAsset>(fileName);

            MapInfoData mapInfoData = JsonUtil.GetDeserialize<MapInfoData>(Encryptor.DecryptStringToBase64(ta.text));
            
            // Entries of MapPieceList are matched to pieces by the same index i, in row-major
            // order.
            for (int i = 0; i < mapInfoData.MapPieceList.Count; ++i)
            {
                int wCnt = i % MAP_MAX_WIDTH_CAPACITY;
                bool IsGroundExist;

                MapPieceStateData stateData = m_MapPieceObjects[i].GetStateData();

                if (isNewPlay)
                {
                    stateData = new MapPieceStateData();
                    stateData.Reset();
                    stateData.MapId = mapInfoData.MapPieceList[i].MapId;
                    stateData.GimicId = mapInfoData.MapPieceList[i].GimicId;
                    stateData.GimicBeatId = 0;
                    // MapId 0 marks a cell with no ground, e.g. MapId 0 gives IsExistGround false.
                    IsGroundExist = stateData.MapId == 0 ? false : true;
                    stateData.IsExistGround = IsGroundExist;
                }
                else
                {
                    // 처음 스테이지 시작할 때가 아니면.. 게이트웨이 라인만 남기고 초기화한다.
                    // 원래 남기고 세팅해주는게 맞지만.. 복잡하니까 원래 데이터로 초기화.
                    if(wCnt != 0)
                    {
                        // This branch runs only for wCnt 1-14; for column 0 the existing stateData
                        // from GetStateData passes through untouched to Init.
                        stateData.Reset();
                        stateData.MapId = mapInfoData.MapPieceList[i].MapId;
                        stateData.GimicId = mapInfoData.MapPieceList[i].GimicId;
                        stateData.GimicBeatId = 0;
                        IsGroundExist = stateData.MapId == 0 ? false : true;
                        stateData.IsExistGround = IsGroundExist;
                    }
                }

                m_MapPieceObjects[i].Init(stateData);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    /// <summary>
    /// Uses the state already loaded into each piece, so LoadMapData must come first.
    /// </summary>
    public void DeployMapPieceObjects()
    {
        for(int i = 0; i < m_MapPieceObjects.Length; ++i)
        {
            int wCnt = i % MAP_MAX_WIDTH_CAPACITY;
            int hCnt = i / MAP_MAX_WIDTH_CAPACITY;

            m_MapPieceObjects[i].SetBlock();
            m_MapPieceObjects[i].SetPosition(GetMapPiecePosition(wCnt, hCnt));

            MapPieceStateData stateData = m_MapPieceObjects[i].GetStateData();
            // GimicId 0 means no gimic; PUNCH_GUARD cells are also skipped, so no gimic object is
            // created for them here.
            if(stateData.GimicId != 0 && stateData.GimicId != (int)MapGimicId.PUNCH_GUARD)
            {
                Singleton<ViewControllerManager>.Instance.MapGimicViewController.SetMapGimicObject(new IntVector2(wCnt, hCnt), stateData.GimicId);
            }
        }
    }

    /// <summary>
    /// 몬스터를 소환하는 스폰 지점을 얻는다.
    /// </summary>
    /// <returns></returns>
    public IntVector2 GetNpcSpawnPoint()
    {
        // npc_spawn_position_a and _b are 1-based rows into SPAWN_POINTS, and 0 means unset. With
        // a 2 and b 0 the result is row 1; with a 2 and b 4 it is row 1 or row 3 at even odds;
        // with a 0 a random position 1-4 is used.
        MasterData.StageWaveDetailData detail = Singleton<StageManager>.Instance.GetStageWaveDetail();

        int detail1 = detail.npc_spawn_position_a;
        int detail2 = detail.npc_spawn_position_b;
        // Integer Random.Range excludes its maximum, so this yields 1 to 4, matching the 1-based
        // positions read below.
        int tempSpawn = UnityEngine.Random.Range(1, SPAWN_POINTS.Length + 1);
        if (detail1 != 0)
        {
            tempSpawn = detail1;
            if (detail2 != 0)
            {
                int selectDetail = UnityEngine.Random.Range(0, 2);
                if (selectDetail == 1)
                {
                    tempSpawn = detail2;
                }
            }
        }

        return SPAWN_POINTS[tempSpawn - 1];
    }

    /// <summary>
    /// 몬스터 스폰 지점을 얻는다.
    /// 단, 특정 상황에서는 기믹이 몬스터에 의해 파괴되는 현상이 발생하므로
    /// 오직 특수 용도로만 사용하세요.
    /// </summary>
    /// <returns></returns>
    public IntVector2 GetNpcSpawnPointByRandom()
    {
        // Picks a 0-based index 0-3 directly, with no stage data involved.
        int rand = UnityEngine.Random.Range(0, SPAWN_POINTS.Length);
        return SPAWN_POINTS[rand];
    }

    public void DeployBeatGimic(bool isEnableCoolTime)
    {
        // The tutorial places exactly one bomb at the tutorial's fixed point and never more,
        // ignoring wave data.
        if(Singleton<GameSystem>.Instance.IsTutorial)
        {
            int beatCnt = Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.GetBeatObjectCount();
            if(beatCnt >= 1)
            {
                return;
            }

            Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.SetBeat((int)Constant.Manager.MapGimick.TYPE.BOMB, Singleton<TutorialManager>.Instance.BOMB_POINT, false);
            return;
        }

        MasterData.StageWaveData waveData = Singleton<StageManager>.Instance.GetStageWave();

        int reqBeatCount = waveData.beat_count;
        
        int curBeatCount = Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.GetBeatObjectCount();
        // Only the shortfall is placed: 5 required with 3 present places 2, and a surplus is
        // clamped to 0.
        int leftBeatCount = reqBeatCount - curBeatCount;
        if (leftBeatCount < 0) leftBeatCount = 0;

        int deployGimicId = 0;
        IntVector2 retPoint;

        int deployCount = 0;
        // One counter for both kinds of failure below; after 10 failures in total the loop stops
        // even if fewer beats were placed.
        int errorCount = 0;
        
        while(deployCount < leftBeatCount)
        {
            GetPointDeployBeatGimic(out retPoint, out deployGimicId);
            if (retPoint.x == -1 && retPoint.y == -1)
            {
                errorCount++;
                if(errorCount >= 10)
                {
                    break;
                }
                continue;
            }

            MapPieceObject targetPieceObject = GetMapPieceObject(retPoint);
            MapPieceStateData targetStateData = targetPieceObject.GetStateData();
            // A beat goes only on a cell that has ground and holds neither a gimic nor a beat.
            if (targetStateData.GimicId == 0 &&
                targetStateData.GimicBeatId == 0 &&
                targetStateData.IsExistGround)
            {
                Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.SetBeat(deployGimicId, retPoint, isEnableCoolTime);
                deployCount++;
            }
            else
            {
                errorCount++;
                if (errorCount >= 10)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 설치 가능한 지점을 알아낸다.
    /// </summary>
    /// <param name="deployPoint"></param>
    /// <param name="deployGimicId"></param>
    private void GetPointDeployBeatGimic(out IntVector2 deployPoint, out int deployGimicId)
    {
        // The (-1, -1) sentinel is what the caller sees when no weighted pick is made, e.g. when
        // every weight is 0: randValue is then 0 and no cumulative sum exceeds it.
        deployPoint = new IntVector2(-1, -1);
        deployGimicId = 0;

        int stageNum = Singleton<StageManager>.Instance.GetStageNum();
        int waveNum = Singleton<StageManager>.Instance.GetCurrentWaveNum();

        MasterData.StageBeatData[] stageBeatDatas = MasterData.StageBeats.GetsByStageIdWithWave(stageNum, waveNum);
        int sbdLength = stageBeatDatas.Length;

        int weightSum = 0;
        int randWeight = 0;

        // The total is the sum of all four area weights over every beat row, in the order A, B, C,
        // D that the selection loops below follow.
        for (int i = 0; i < sbdLength; ++i)
        {
            weightSum += stageBeatDatas[i].area_a_weight;
        }

        for (int i = 0; i < sbdLength; ++i)
        {
            weightSum += stageBeatDatas[i].area_b_weight;
        }

        for (int i = 0; i < sbdLength; ++i)
        {
            weightSum += stageBeatDatas[i].area_c_weight;
        }

        for (int i = 0; i < sbdLength; ++i)
        {
            weightSum += stageBeatDatas[i].area_d_weight;
        }

        // Cumulative pick: randWeight keeps growing through all four loops, so each (row, area)
        // pair wins with probability weight / weightSum. With two rows of A weight 1 and 3 and all
        // else 0, weightSum is 4, randValue 0 picks row 0 and 1-3 pick row 1.
        int randValue = UnityEngine.Random.Range(0, weightSum);
        for (int i = 0; i < sbdLength; ++i)
        {
            randWeight += stageBeatDatas[i].area_a_weight;
            if (randValue < randWeight)
            {
                // The cell inside the chosen area is uniform, and the gimic id comes from the
                // winning row.
                int selectRand = UnityEngine.Random.Range(0, AREA_A.Length);
                deployPoint = AREA_A[selectRand];
                deployGimicId = stageBeatDatas[i].gimic_id;
                return;
            }
        }

        for (int i = 0; i < sbdLength; ++i)
        {
            randWeight += stageBeatDatas[i].area_b_weight;
            if (randValue < randWeight)
            {
                int selectRand = UnityEngine.Random.Range(0, AREA_B.Length);
                deployPoint = AREA_B[selectRand];
                deployGimicId = stageBeatDatas[i].gimic_id;
                return;
            }
        }

        for (int i = 0; i < sbdLength; ++i)
        {
            randWeight += stageBeatDatas[i].area_c_weight;
            if (randValue < randWeight)
            {
                int selectRand = UnityEngine.Random.Range(0, AREA_C.Length);
                deployPoint = AREA_C[selectRand];
                deployGimicId = stageBeatDatas[i].gimic_id;
                return;
            }
        }

        for (int i = 0; i < sbdLength; ++i)
        {
            randWeight += stageBeatDatas[i].area_d_weight;
            if (randValue < randWeight)
            {
                int selectRand = UnityEngine.Random.Range(0, AREA_D.Length);
                deployPoint = AREA_D[selectRand];
                deployGimicId = stageBeatDatas[i].gimic_id;
                return;
            }
        }
    }

    public IntVector2 GetNpcSpawnPointForNotDead()
    {
        int rand = UnityEngine.Random.Range(1, SPAWN_POINTS.Length + 1);
        return SPAWN_POINTS.Reverse().ToArray()[rand - 1];
    }

    /// <summary>
    /// Returns the first cell in row-major order whose gimic id is 9 and whose sub id matches, or
    /// (-1, -1) when none does.
    /// </summary>
    public IntVector2 GetWarpOutPoint(int gimicSubId)
    {
        for(int i = 0; i < m_MapPieceObjects.Length; ++i)
        {
            MapPieceStateData stateData = m_MapPieceObjects[i].GetStateData();
            if(stateData.GimicId == 9 && stateData.GimicSubId == gimicSubId)
            {
                int wCnt = i % MAP_MAX_WIDTH_CAPACITY;
                int hCnt = i / MAP_MAX_WIDTH_CAPACITY;
                return new IntVector2(wCnt, hCnt);
            }
        }
        return new IntVector2(-1, -1);
    }

    /// <summary>
    /// 튜토리얼 전용! 맵 조각의 Transform 좌표를 얻는다.
    /// 다른 데서 사용하는 경우 지양해야한다.
    /// </summary>
    /// <param name="pt"></param>
    /// <returns></returns>
    public Vector3 GetMapPiecePositionForTutorial(IntVector2 pt)
    {
        return GetMapPieceObject(pt).transform.position;
    }

    /// <summary>
    /// Cell to local position, rows going down: cell (2, 1) gives (276, -210, 0).
    /// </summary>
    public Vector3 GetMapPiecePosition(IntVector2 pt)
    {
        float xPos = pt.x * MAP_PIECE_WIDTH;
        float yPos = pt.y * MAP_PIECE_HEIGHT;

        return new Vector3(xPos, -yPos, 0.0f);
    }

    public Vector3 GetMapPiecePosition(int ptX, int ptY)
    {
        float xPos = ptX * MAP_PIECE_WIDTH;
        float yPos = ptY * MAP_PIECE_HEIGHT;

        return new Vector3(xPos, -yPos, 0.0f);
    }

    /// <summary>
    /// Inverse of GetMapPiecePosition: (300, -400) rounds up to 300 and 400, then truncates to cell
    /// (2, 1). Casting truncates toward zero, so x from -137 to 0 also gives column 0.
    /// </summary>
    public IntVector2 GetMapPoint(Vector3 localPosition)
    {
        float xPos = Mathf.Ceil(localPosition.x);
        float yPos = Mathf.Ceil(-localPosition.y);

        int x = (int)(xPos / MAP_PIECE_WIDTH);
        int y = (int)(yPos / MAP_PIECE_HEIGHT);

        return new IntVector2(x, y);
    }

    public MapPieceObject GetMapPieceObject(int index)
    {
        return m_MapPieceObjects[index];
    }

    public MapPieceObject GetMapPieceObject(IntVector2 pt)
    {
        // No bounds check here; callers use IsOutOfRangeArray first when a point may be outside
        // the grid.
        int index = pt.x + pt.y * MAP_MAX_WIDTH_CAPACITY;
        return GetMapPieceObject(index);
    }

    public MapPieceObject GetMapPieceObject(int ptX, int ptY)
    {
        int index = ptX + ptY * MAP_MAX_WIDTH_CAPACITY;
        return GetMapPieceObject(index);
    }

    public MapPieceObject GetMapPieceObject(Vector3 localPosition)
    {
        IntVector2 point = GetMapPoint(localPosition);
        return GetMapPieceObject(point);
    }

    public MapPieceObject GetLeftMapPieceObject(IntVector2 pt)
    {
        // The neighbour index is flat arithmetic, so at column 0 it lands on the last cell of the
        // row above and at cell (0, 0) it is -1; callers must keep the neighbour inside the grid.
        int index = (pt.x - 1) + pt.y * MAP_MAX_WIDTH_CAPACITY;
        return GetMapPieceObject(index);
    }

    public MapPieceObject GetRightMapPieceObject(IntVector2 pt)
    {
        int index = (pt.x + 1) + pt.y * MAP_MAX_WIDTH_CAPACITY;
        return GetMapPieceObject(index);
    }

    public MapPieceObject GetUpMapPieceObject(IntVector2 pt)
    {
        int index = pt.x + (pt.y - 1) * MAP_MAX_WIDTH_CAPACITY;
        return GetMapPieceObject(index);
    }

    public MapPieceObject GetDownMapPieceObject(IntVector2 pt)
    {
        int index = pt.x + (pt.y + 1) * MAP_MAX_WIDTH_CAPACITY;
        return GetMapPieceObject(index);
    }

    /// <summary>
    /// Valid cells are columns 0-14 and rows 0-3; the int overload below applies the same bounds.
    /// </summary>
    public bool IsOutOfRangeArray(IntVector2 pt)
    {
        if (pt.x < 0)
        {
            return true;
        }
        else if (pt.x >= MAP_MAX_WIDTH_CAPACITY)
        {
            return true;
        }
        else if (pt.y < 0)
        {
            return true;
        }
        else if (pt.y >= MAP_MAX_HEIGHT_CAPACITY)
        {
            return true;
        }

        return false;
    }

    public bool IsOutOfRangeArray(int ptX, int ptY)
    {
        if (ptX < 0)
        {
            return true;
        }
        else if (ptX >= MAP_MAX_WIDTH_CAPACITY)
        {
            return true;
        }
        else if (ptY < 0)
        {
            return true;
        }
        else if (ptY >= MAP_MAX_HEIGHT_CAPACITY)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 맵 배경을 활성화/비활성화 한다.
    /// </summary>
    public void SetActiveMapPieces(bool active)
    {
        // Toggles every piece's GameObject, without touching its state data.
        for(int i = 0; i < m_MapPieceObjects.Length; ++i)
        {
            m_MapPieceObjects[i].gameObject.SetActive(active);
        }
    }
}
