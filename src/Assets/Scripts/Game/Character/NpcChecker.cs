/*
 * Decides what an NPC does when it is checked at a map cell. Init caches the map view controller
 * and the NpcObject and must run before CheckAroundMap. CheckAroundMap stores the NPC's state in
 * fields and clears its in-use gimmick id, then tries these checks in a fixed order and stops at
 * the first one that returns true: the tutorial miss point, the map piece id, a gimmick or bomb on
 * the current cell, random boy or fat NPC effects, and ladder placement for NPC gimmick 1. If none
 * of them acts, it scans the current, up, right, down and left cells into a five-slot array and
 * picks one non-empty slot at random. A left-cell mine check for NPC gimmick 2 can take over
 * before the pick is dispatched to the dog house or ladder handling.
 */
using UnityEngine;

public class NpcChecker : MonoBehaviour
{
    // ギミックId
    private const int GIMIC_NONE = 0;
    private const int GIMIC_LADDER = 1;
    private const int GIMIC_WARP_OUT = 8;
    private const int GIMIC_LADDER_SIDE = 101;
    private const int GIMIC_DOG_HOUSE = 102;
    private const int GIMIC_SPRING = 103;
    private const int GIMIC_BANANA = 104;
    private const int GIMIC_DESTINATION_GUARD = 203;
    private const int GIMIC_BOND = 304;
    private const int GIMIC_SUPER_DOG_HOUSE = 305;

    // ギミック爆弾Id
    private const int BEAT_NONE = 0;
    /// <summary>
    /// These ids are matched against MapPieceStateData.GimicBeatId, a field separate from GimicId.
    /// The left-cell scan can still place BEAT_MINE into the gimmick slot array.
    /// </summary>
    private const int BEAT_BOMB = 2;
    private const int BEAT_DYNAMITE = 3;
    private const int BEAT_ELECTRO_SHOCK = 4;
    private const int BEAT_MINE = 5;
    private const int BEAT_ROCK_FALL = 6;
    private const int BEAT_WATER_FALL = 7;

    // マップId
    private const int MAP_FAILURE_GROUND = 1001;
    private const int MAP_DESTINATION = 1002;

    // NPC種別Id
    private const int NPC_BOY = 2;
    private const int NPC_FAT = 3;
    private const int NPC_ALLY = 101;
    private const int NPC_AD_ITEM = 1001;
    private const int NPC_AD_HEART = 1002;

    // NPCギミックId
    private const int NPC_GIMIC_1 = 1;
    private const int NPC_GIMIC_2 = 2;

    // 乗り物Id
    private const int VEHICLE_CAR = 2;

    // NPCの向き
    private const int DIRECTION_LEFT = 4;

    /// <summary>
    /// Cached in Init; every cell lookup in this class goes through it, so calling CheckAroundMap
    /// before Init would use a null reference.
    /// </summary>
    private MapViewController m_MapViewController;

    /// <summary>
    /// The NpcObject on the same GameObject; it receives every movement, effect and animation
    /// request this class issues.
    /// </summary>
    private NpcObject m_NpcObject;

    // NPC種別Id
    private int m_NpcId = 0;

    // NPCギミックId
    private int m_NpcGimicId = 0;

    // NPCの乗り物Id
    private int m_NpcVehicleId = 0;

    // NPCの向き
    private int m_NpcDirection = 0;

    // NPCの直前に使用したギミックId
    private int m_NpcPrevUseGimicId = 0;

    // 確認するギミックId
    private int[] m_CheckGimicIds = new int[ 5 ];

    // 選択したギミックId
    private int[] m_SelectedGimicIds = new int[ 5 ];

    // 確認座標
    private IntVector2 m_CheckPt = IntVector2.zero;

    //
    // 初期化
    //
    public void Init()
    {
        // Both references are fetched here once and reused on every CheckAroundMap call.
        m_MapViewController = Singleton<ViewControllerManager>.Instance.MapViewController;
        m_NpcObject = GetComponent<NpcObject>();

        // Slot i stands for one cell: 0 current, 1 up, 2 right, 3 down, 4 left. Selected entries
        // start at -1, meaning no slot.
        for( int i = 0; i < m_CheckGimicIds.Length; i++ )
        {
            m_CheckGimicIds[ i ] = 0;
            m_SelectedGimicIds[ i ] = -1;
        }
    }

    //
    // マップの周辺確認
    //
    public void CheckAroundMap( IntVector2 pt, int npcId, int vehicleId, int npcGimicId, int npcDirection, int npcPrevUseGimicId )
    {
        // 現在の座標
        m_CheckPt = pt;

        // NPC種別Idをセットする
        m_NpcId = npcId;

        // NPCギミックをセットする
        m_NpcGimicId = npcGimicId;

        // NPCの乗り物をセットする
        m_NpcVehicleId = vehicleId;

        // NPCの向きIDをセットする
        m_NpcDirection = npcDirection;

        // NPCの直前に使用したギミックIDをセットする
        m_NpcPrevUseGimicId = npcPrevUseGimicId;

        // ＮＰＣの使用中のギミックＩＤをリセットする
        m_NpcObject.ResetUseGimicId();

        // チュートリアル
        if( CheckTutorial() ){ return; }

        // マップIDの場合
        if( CheckMapIds() ){ return; }

        // 現在座標にギミックがある場合
        if( CheckMapCurrentPointGimic() ){ return; }
        
        // エフェクトを呼び出しているNPC かチェックする
        if( CheckNpcEffectInvocation() ){ return; }           

        // NPCギミックエフェクトの確認
        if( CheckNpcGimicEffect() ){ return; }

        // Clears the previous cell's scan so that stale slot indexes left in m_SelectedGimicIds
        // cannot be picked.
        for( int i = 0; i < m_CheckGimicIds.Length; i++ )
        {
            m_CheckGimicIds[ i ] = 0;
            m_SelectedGimicIds[ i ] = -1;
        }

        // ギミックを確認する
        //  現在場所
        m_CheckGimicIds[ 0 ] = CheckCurrentCoordinate();

        // 上場所
        m_CheckGimicIds[ 1 ] = CheckUpCoordinate();

        // 右場所
        m_CheckGimicIds[ 2 ] = CheckRightCoordinate();

        // 下場所
        m_CheckGimicIds[ 3 ] = CheckDownCoordinate();

        // 左場所
        m_CheckGimicIds[ 4 ] = CheckLeftCoordinate();

        // ギミックの集計をする
        int usedGimicCount = 0;
        // count moves only when a slot is non-empty, so the chosen slot indexes are packed at the
        // front. For example, scan [1,0,0,0,102] gives selected [0,4,-1,-1,-1] with usedGimicCount
        // 2.
        for( int i = 0, count = 0; i < m_CheckGimicIds.Length; i++ )
        {
            if( m_CheckGimicIds[ i ] != GIMIC_NONE )
            {
                usedGimicCount++;
                m_SelectedGimicIds[ count ] = i;
                count++;
            }
        }

        // 何もない
        if( usedGimicCount == 0 )
        {
            // Nothing usable was found nearby, so any movement depends only on the NPC's current
            // direction.
            CheckMapIdNone();
            return;
        }

        // The integer Range excludes its upper bound, so each packed slot is equally likely. With
        // two entries, 0 or 1 is drawn, which selects direction slot 0 or 4 in the example above.
        int selectedIndex = UnityEngine.Random.Range( 0, usedGimicCount );
        int selectedGimicDirection = m_SelectedGimicIds[ selectedIndex ];

        // selectedGimicDirection is a slot index (0 to 4); this reads the gimmick id that the scan
        // stored in that slot.
        int selectedGimicId = m_CheckGimicIds[ selectedGimicDirection ];

        // Runs after the random pick but looks only at the left slot. It can therefore take over
        // even when a different slot was drawn.
        if( CheckNpcGimic() )
        {
            return;
        }

        // A drawn BEAT_MINE id matches no case here, so if CheckNpcGimic did not act, the NPC gets
        // no instruction from this call.
        switch( selectedGimicId )
        {
            case GIMIC_DOG_HOUSE:
            case GIMIC_SUPER_DOG_HOUSE:

                CheckMapDog( selectedGimicId, selectedGimicDirection );

                break;

            case GIMIC_LADDER_SIDE:
            case GIMIC_LADDER:
            
                // Ladder ids come only from slot 0 or slot 3, because the left scan returns just
                // dog houses or mines and the up and right scans always return GIMIC_NONE.
                CheckMapLadders( selectedGimicDirection );                
                
                break;
        }
    }
    
    //
    // ラダーを確認する
    //
    private void CheckMapLadders( int selectedGimicDirection )
    {
        // ラダーを選択した場合

        if( selectedGimicDirection == 0 )
        {
            // Records the current cell as the gimmick being used before movement starts.
            m_NpcObject.UpdateUsedGimicMapPoint( m_CheckPt );
            m_NpcObject.StartMove( 1 );            
        }

        if( selectedGimicDirection == 3 )
        {
            // Slot 3 is the cell at y+1, the same offset CheckDownCoordinate scanned, so the
            // recorded point matches the scanned ladder.
            IntVector2 directionPt = m_CheckPt + new IntVector2( 0, 1 );
            m_NpcObject.UpdateUsedGimicMapPoint( directionPt );
            m_NpcObject.StartMove( 3 );
        }
    }

    //
    // マップの爆弾を確認する
    //
    private bool CheckMapBomb()
    {        
        // Reached only from CheckMapCurrentPointGimic after the beat id already matched this list,
        // so the switch below repeats that filter.
        MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt );
        MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

        bool result = false;

        // 爆弾のギミックIDの場合
        switch( mapPieceStateData.GimicBeatId )
        {
            case BEAT_BOMB:
            case BEAT_DYNAMITE:
            case BEAT_ELECTRO_SHOCK:
            case BEAT_MINE:
            case BEAT_ROCK_FALL:
            case BEAT_WATER_FALL:

                // The result is passed back, so an idle bomb that is neither waiting nor animating
                // lets CheckAroundMap continue with its later checks.
                result = ActionBeat( mapPieceStateData.GimicBeatId, m_CheckPt );
                break;
        }

        return result;
    }

    //
    // ギミックの爆弾を確認する
    //
    private bool ActionBeat( int gimicId, IntVector2 pt )
    {
        // ギミック管理から爆弾を保持しているか確認する
        MapGimicBeatObject mapGimicBeatObject = Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.GetBeat( pt );

        // A waiting bomb is set off by this NPC. Its animation starts here, and every bomb type
        // except the water fall also starts the NPC's death animation.
        if( mapGimicBeatObject.IsWaiting() == true )
        {
            m_NpcObject.StartMove( 4 );
            mapGimicBeatObject.StartAnimation();
            
            if( gimicId != BEAT_WATER_FALL )
            {               
                m_NpcObject.StartDeadAnimation( mapGimicBeatObject.GetGimicId() );
            }

            return true;
        }

        // A bomb that is already animating is not restarted. The NPC still moves and, unless it is
        // a water fall, plays its death animation.
        if( mapGimicBeatObject.IsAnimation() == true )
        {
            m_NpcObject.StartMove( 4 );
            
            if( gimicId != BEAT_WATER_FALL )
            {
                m_NpcObject.StartDeadAnimation( mapGimicBeatObject.GetGimicId() );
            }

            return true;
        }

        // The bomb is in neither state, so nothing happens and the caller reports no action.
        return false;    
    }

    //
    // チュートリアルを確認する
    //
    private bool CheckTutorial()
    {
        // チュートリアルかチェックする
        if( Singleton<GameSystem>.Instance.IsTutorial == false )
        {
            // Outside the tutorial this check never stops the chain.
            return false;
        }

        // 減点ポイント場合
        if( m_CheckPt.x != Singleton<TutorialManager>.Instance.MISS_POINT.x )
        {
            // Both coordinates must equal MISS_POINT. A mismatch on either axis lets normal checks
            // run.
            return false;
        }

        // 減点ポイント場合
        if( m_CheckPt.y != Singleton<TutorialManager>.Instance.MISS_POINT.y )
        {
            return false;
        }

        // The miss tutorial is shown instead of any movement decision for this cell.
        Singleton<TutorialManager>.Instance.ShowTutorial( TutorialManager.STATE.MISS_INIT );

        return true;
    }

    //
    // マップIDを確認する
    //
    private bool CheckMapIds()
    {
        // The map id takes priority over any gimmick on the same cell, because this check runs
        // before the gimmick checks.
        MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt );
        MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

        // マップごとの制御
        switch( mapPieceStateData.MapId )
        {
            // 壊れた地面
            case MAP_FAILURE_GROUND:

                // 移動
                m_NpcObject.StartMove( 4 );
                
                // Broken ground always ends the check here, whatever gimmick the cell holds.
                return true;

            // ゴール
            case MAP_DESTINATION:

                // The guard check is skipped once the cell's guard has disappeared, and it is
                // always skipped for ad item, ad heart and ally NPCs.
                bool isCheck = false;

                if( mapPieceStateData.IsOnGimicDisappear == false )
                {
                    if( m_NpcId != NPC_AD_ITEM &&
                        m_NpcId != NPC_AD_HEART &&
                        m_NpcId != NPC_ALLY )
                    {
                        isCheck = true;
                    }
                }

                if( isCheck == true )
                {
                    // The first eligible NPC to reach a guarded destination sets off the guard.
                    // Setting IsOnGimicDisappear makes later NPCs skip the guard and reach
                    // StartDestination.
                    if( mapPieceStateData.GimicId == GIMIC_DESTINATION_GUARD )
                    {
                        MapGimicObject mapGimicObject = Singleton<ViewControllerManager>.Instance.MapGimicViewController.GetMapGimicObject( mapPieceStateData.MapGimicObjectId );

                        mapGimicObject.StartDisappearAnimation();
                        mapGimicObject.StartPunchGuard();

                        mapPieceStateData.IsOnGimicDisappear = true;

                        m_NpcObject.StartDestinationGuardEffect();

                        return true;
                    }
                }

                // Reached by exempt NPCs, by any NPC after the guard is gone, and on destinations
                // without a guard.
                m_NpcObject.StartDestination();

                return true;

            default:

                // 地面がない場所の場合
                if( mapPieceStateData.IsExistGround == false )
                {
                    // 落下開始
                    m_NpcObject.StartFall();

                    // Cells with other map ids return false unless they have no ground, which
                    // starts a fall.
                    return true;
                }

                break;
        }

        return false;
    }

    //
    // マップ現在値ギミック確認
    //
    private bool CheckMapCurrentPointGimic()
    {
        // Reads the cell again; CheckMapIds has already handled the special map ids for this
        // point.
        MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt );
        MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();
        int gimicId = mapPieceStateData.GimicId;
        int gimicBeatId = mapPieceStateData.GimicBeatId;

        // Cells with neither a gimmick nor a bomb fall through at once.
        if( gimicId == GIMIC_NONE && gimicBeatId == BEAT_NONE )
        {
            return false;
        }

        // 現在値にNPCがいる場合
        if( mapPieceStateData.IsNpcOn == true )
        {
            // A cell flagged as having an NPC on it, or one whose gimmick is disappearing or in
            // use, is ignored here.
            return false;
        }

        if( mapPieceStateData.IsOnGimicDisappear == true )
        {
            return false;
        }

        if( mapPieceStateData.IsOnUseGimic == true )
        {
            return false;
        }

        // ギミックの確認
        switch( gimicId )
        {
            // エフェクトのギミック
            case GIMIC_SPRING:
            // The gimmick switch runs first, so a cell holding both one of these gimmicks and a
            // bomb only plays the gimmick effect.
            case GIMIC_BANANA:
            case GIMIC_BOND:

                // 使用したギミックの座標を更新する
                m_NpcObject.UpdateUsedGimicMapPoint( m_CheckPt );

                // エフェクトをスタートさせる
                m_NpcObject.StartEffectGimic( gimicId );

                return true;

            // ワープアウト
            case GIMIC_WARP_OUT:

                // 移動するポイントを設定する
                m_NpcObject.SetPoint( m_MapViewController.GetWarpOutPoint( mapPieceStateData.GimicSubId ) );

                return true;

            // 犬の小屋の場合
            case GIMIC_DOG_HOUSE:
            case GIMIC_SUPER_DOG_HOUSE:

                // Slot 0 is passed so CheckMapDog acts on the current cell.
                CheckMapDog( mapPieceStateData.GimicId, 0 );

                return true;
        }

        // ギミックの確認
        switch( mapPieceStateData.GimicBeatId )
        {
            // 爆弾
            case BEAT_BOMB:
            case BEAT_DYNAMITE:
            case BEAT_ELECTRO_SHOCK:
            case BEAT_MINE:
            case BEAT_ROCK_FALL:
            case BEAT_WATER_FALL:

                // Delegates to CheckMapBomb, which reads the same cell again and decides through
                // ActionBeat.
                return CheckMapBomb();
        }

        return false;
    }

    //
    // マップの周辺確認をしない（移動しない）
    //
    private void CheckMapIdNone()
    {
        // Only directions 1 and 3 produce a move; for any other direction the NPC gets no
        // instruction.
        if( m_NpcDirection == 1 || m_NpcDirection == 3 )
        {
            m_NpcObject.StartMove( 4 );
        }
    }

    //
    // エフェクトを呼び出しているNPC かチェックする
    //
    private bool CheckNpcEffectInvocation()
    {
        // エフェクト中の場合
        if( m_NpcObject.IsEffect() == true )
        {
            // An NPC already in an effect is not given another one.
            return false;
        }

        MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt );
        MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

        // 現在値にギミックがある場合
        if( mapPieceStateData.GimicId != GIMIC_NONE )
        {
            return false;
        }

        // ギミック処理をしている場合
        if( mapPieceStateData.IsOnUseGimic == true )
        {
            return false;
        }

        if( mapPieceStateData.IsOnGimicDisappear == true )
        {
            return false;
        }

        // 少年の場合
        if( m_NpcId == NPC_BOY )
        {
            // 下の方向の場合
            if( m_NpcDirection != DIRECTION_LEFT )
            {
                return false;
            }

            // ５％の確率
            if( UnityEngine.Random.Range( 0, 99 ) >= 5 )
            {
                // 以下の値以上のとき エフェクトを出さない
                return false;
            }

            // エフェクトを開始する
            m_NpcObject.StartBoyEffect();

            return true;
        }
        else if( m_NpcId == NPC_FAT )
        {
            // 10％の確率
            if( UnityEngine.Random.Range( 0, 99 ) >= 10 )
            {
                // 以下の値以上のとき エフェクトを出さない
                return false;
            }

            // エフェクトを開始する
            m_NpcObject.StartFatEffect();

            return true;
        }

        return false;
    }

    //
    // マップの犬の小屋を確認する
    //
    private void CheckMapDog( int gimicId, int gimicDirection )
    {
        // Slot 4 means the dog house is in the left cell, so that cell's gimmick object is the one
        // animated.
        if( gimicDirection == 4 )
        {
            // NPCにエフェクトを表示させる
            m_NpcObject.StartDogEffect( gimicId );
            
            // 犬の小屋を動かす(左にある場合)
            MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt.x - 1, m_CheckPt.y );
            MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();
            MapGimicObject mapGimicObject = Singleton<ViewControllerManager>.Instance.MapGimicViewController.GetMapGimicObject( mapPieceStateData.MapGimicObjectId );

            // A normal dog house is flagged as disappearing, so scans and checks that test that
            // flag skip it from then on. A super dog house does not set the flag and stays usable.
            if( gimicId == GIMIC_DOG_HOUSE )
            {
                mapPieceStateData.IsOnGimicDisappear = true;

                mapGimicObject.StartDogAnimation();
            }
            else
            {
                mapGimicObject.StartSuperDogAnimation();
            }

            return;
        }

        // Slot 0 means the dog house is on the current cell. Any other slot value does nothing.
        if( gimicDirection == 0 )
        {
            // NPCにエフェクトを表示させる
            m_NpcObject.StartDogEffect( gimicId );

            // 犬の小屋を動かす(カレントにある場合)
            MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt );
            MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();
            MapGimicObject mapGimicObject = Singleton<ViewControllerManager>.Instance.MapGimicViewController.GetMapGimicObject( mapPieceStateData.MapGimicObjectId );

            if( gimicId == GIMIC_DOG_HOUSE )
            {
                mapPieceStateData.IsOnGimicDisappear = true;

                mapGimicObject.StartDogAnimation();
            }
            else
            {
                mapGimicObject.StartSuperDogAnimation();
            }
        }
    }

    //
    // NPCギミックの確認
    //
    private bool CheckNpcGimic()
    {
        // The left slot holds BEAT_MINE only when the NPC has gimmick 2, because
        // CheckLeftCoordinate reports mines for no other NPC.
        if( m_CheckGimicIds[4] == BEAT_MINE && m_NpcGimicId == NPC_GIMIC_2 )
        {
            MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt.x - 1, m_CheckPt.y );
            MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

            // ギミック爆弾が無しの場合
            if( mapPieceStateData.GimicBeatId == BEAT_NONE )
            {
                // Re-reads the left cell's beat id before fetching the bomb object.
                return false;
            }
            
            MapGimicBeatObject mapGimicBeatObject = Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.GetBeat( new IntVector2( m_CheckPt.x - 1, m_CheckPt.y ) );
            
            // Only a waiting mine is set off here. Otherwise the method returns false and the
            // drawn slot is dispatched as usual.
            if( mapGimicBeatObject.IsWaiting() == true )
            {
                mapGimicBeatObject.StartAnimation();

                m_NpcObject.StartDestroyNpcGimic();

                return true;
            }
        }

        return false;
    }

    //
    // NPCギミックエフェクトの確認
    //
    private bool CheckNpcGimicEffect()
    {
        // NPCが歩いていない場合は行わない
        if( m_NpcObject.IsWalking() == false )
        {
            // Ladder placement is considered only while the NPC is walking and only for NPC
            // gimmick 1.
            return false;
        }
        
        // NPCギミック1の場合
        if( m_NpcGimicId == NPC_GIMIC_1 )
        {
            // 現在地／下地のギミック正常チェック用
            bool isCurrentCheck = false;
            bool isDownCheck = false;

            // 現在地の確認
            MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt );
            MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

            // 下のギミック準備中の時は、対象外
            if( mapPieceStateData.IsOnUseGimic == false &&
                mapPieceStateData.IsOnGimicDisappear == false )
            {
                isCurrentCheck = true;
            }

            // 下地の確認
            // マップの範囲内の場合
            if( m_MapViewController.IsOutOfRangeArray( m_CheckPt.x, m_CheckPt.y + 1 ) == false )
            {
                mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt.x, m_CheckPt.y + 1 );
                mapPieceStateData = mapPieceObject.GetStateData();

                // 下のギミック準備中の時は、対象外
                if( mapPieceStateData.IsOnUseGimic == false &&
                    mapPieceStateData.IsOnGimicDisappear == false )
                {
                    isDownCheck = true;
                }
            }

            // 地面チェックが（OK, OK）の場合、どちらか一方にする
            if( isCurrentCheck == true && isDownCheck == true )
            {
                // ランダムで決める
                int count = UnityEngine.Random.Range( 0, 2 );
                
                if( count == 0 )
                {
                    isCurrentCheck = true;
                    isDownCheck = false;
                }
                else
                {
                    isCurrentCheck = false;
                    isDownCheck = true;
                }
            }

            if( isCurrentCheck == false && isDownCheck == false )
            {
                return false;
            }

            // 現在地の場合
            if( isCurrentCheck == true )
            {
                // The chosen cell is fetched again, because mapPieceStateData may still hold the
                // cell below from the candidate check.
                mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt );
                mapPieceStateData = mapPieceObject.GetStateData();
            }

            // 下地の場合
            if( isDownCheck == true )
            {
                mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt.x, m_CheckPt.y + 1 );
                mapPieceStateData = mapPieceObject.GetStateData();
            }

            // ギミックが登録されている場合
            if( mapPieceStateData.GimicId != GIMIC_NONE )
            {
                return false;
            }

            // ギミック爆弾が登録されている場合
            if( mapPieceStateData.GimicBeatId != BEAT_NONE )
            {
                return false;
            }

            // エフェクトの回数が足りない場合
            if( m_NpcObject.GetEffectCount() < 5 )
            {
                return false;
            }

            // 50％の確率でエフェクトを実行する
            if( UnityEngine.Random.Range( 0, 100 ) < 50 )
            {
                return false;
            }

            // はしごを現在地に登録する
            if( isCurrentCheck == true )
            {
                // false places the ladder on the current cell and true places it on the cell
                // below.
                m_NpcObject.StartSetLadder( false );
            }

            // はしごを下地に登録する
            if( isDownCheck == true )
            {
                m_NpcObject.StartSetLadder( true );
            }

            return true;
        }

        return false;
    }

    //
    // 現在位置の確認
    //
    private int CheckCurrentCoordinate()
    {
        MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( m_CheckPt );
        MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

        // A cell whose gimmick is already in use reports nothing, so it cannot be chosen again
        // while in use.
        if( mapPieceStateData.IsOnUseGimic == true )
        {
            return GIMIC_NONE;
        }

        int gimicId = mapPieceStateData.GimicId;

        // Only ladder and ladder-side ids survive this scan; every other id on the current cell
        // becomes GIMIC_NONE.
        switch( gimicId )
        {
            // ラダーの場合
            case GIMIC_LADDER:

                // バイクの場合
                if( m_NpcVehicleId == VEHICLE_CAR )
                {
                    // 乗ることはできない
                    gimicId = GIMIC_NONE;
                }

                // 同じラダーの下から登って降りる場合
                if( m_NpcDirection == 3 && m_NpcPrevUseGimicId == GIMIC_LADDER )
                {
                    gimicId = GIMIC_NONE;
                }

                break;

            // ラダー横の場合
            case GIMIC_LADDER_SIDE:

                // バイクの場合
                if( m_NpcVehicleId == VEHICLE_CAR )
                {
                    // 乗ることはできない
                    gimicId = GIMIC_NONE;
                }

                break;

            default:

                gimicId = GIMIC_NONE;
                break;
        }

        return gimicId;
    }

    //
    // 上位置の確認
    //
    private int CheckUpCoordinate()
    {
        // The up slot is always empty, so slot 1 is never drawn.
        return GIMIC_NONE;
    }

    //
    // 右位置の確認
    //
    private int CheckRightCoordinate()
    {
        // The right slot is always empty, so slot 2 is never drawn.
        return GIMIC_NONE;
    }

    //
    // 下位置の確認
    //
    private int CheckDownCoordinate()
    {
        IntVector2 directionPt = m_CheckPt + new IntVector2( 0, 1 );

        // The bounds check comes before the lookup, so a cell below the map edge is never fetched.
        if( m_MapViewController.IsOutOfRangeArray( directionPt ) == true )
        {
            return GIMIC_NONE;
        }

        MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( directionPt );
        MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

        if( mapPieceStateData.IsOnUseGimic == true )
        {
            return GIMIC_NONE;
        }

        int gimicId = mapPieceStateData.GimicId;

        switch( gimicId )
        {
            // ラダーの場合
            case GIMIC_LADDER:

                // 上のラダーで降りて再度乗る場合
                if( m_NpcDirection == 1 && m_NpcPrevUseGimicId == GIMIC_LADDER )
                {
                    gimicId = GIMIC_NONE;
                }

                // バイクの場合
                if( m_NpcVehicleId == VEHICLE_CAR )
                {
                    // 乗ることはできない
                    gimicId = GIMIC_NONE;
                }

                break;

            // ラダー横の場合
            case GIMIC_LADDER_SIDE:

                // バイクの場合
                if( m_NpcVehicleId == VEHICLE_CAR )
                {
                    // 乗ることはできない
                    gimicId = GIMIC_NONE;
                }

                break;
            
            default:

                gimicId = GIMIC_NONE;
                break;
        }

        return gimicId;
    }

    //
    // 左位置の確認
    //
    private int CheckLeftCoordinate()
    {
        IntVector2 directionPt = m_CheckPt + new IntVector2( -1, 0 );

        if( m_MapViewController.IsOutOfRangeArray( directionPt ) == true )
        {
            return GIMIC_NONE;
        }

        MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject( directionPt );
        MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

        // Unlike the other scans, this one also skips cells whose gimmick is disappearing, which
        // hides a normal dog house that has already been used.
        if( mapPieceStateData.IsOnUseGimic == true ||
            mapPieceStateData.IsOnGimicDisappear == true )
        {
            return GIMIC_NONE;
        }

        int gimicId = mapPieceStateData.GimicId;

        // ＮＰＣギミックの場合
        if( m_NpcGimicId == NPC_GIMIC_2 )
        {
            int gimicBeatId = mapPieceStateData.GimicBeatId;

            // ギミック爆弾5だった場合
            if( gimicBeatId == BEAT_MINE )
            {
                return gimicBeatId;
            }
        }

        // 犬の小屋以外はギミックは無しになる
        if( gimicId != GIMIC_DOG_HOUSE && gimicId != GIMIC_SUPER_DOG_HOUSE )
        {
            return GIMIC_NONE;
        }

        return gimicId;
    }
}
