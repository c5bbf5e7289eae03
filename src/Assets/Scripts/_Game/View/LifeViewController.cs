/*
 * Builds the life display from the GameSystem life counts. Init resets and shows every LifeObject.
 * It hides the fourth one when the maximum is three or less, then starts the decrease state on
 * slots lifeCount through max - 1. For example, with a max of 3 and 1 life left, slots 1 and 2
 * decrease. IncreaseLife and DecreaseLife take a slot index.
 */
using UnityEngine;

public class LifeViewController : MonoBehaviour {

	[SerializeField]LifeObject[] m_LifeObjects;

	/// <summary>
	/// 初期化(生存命カウントを元に、ライフUIを生成）
	/// </summary>
	public void Init(){

		int lifeCount = Singleton<GameSystem>.Instance.GetLifeCount();
		int maxLifeCount = Singleton<GameSystem>.Instance.GetMaxLifeCount();

		for(int i = 0;i < m_LifeObjects.Length; i++){
			m_LifeObjects[i].Init();
			m_LifeObjects[i].SetActiveObject(true);
		}

		if( maxLifeCount <= 3 ){
			// This needs at least four LifeObjects in the array.
			m_LifeObjects[3].SetActiveObject(false);
		}
			
		for(int i = 0; i < maxLifeCount; i++ ){
			if( i > (lifeCount - 1) ){
				// 生存命カウントに満たない場合、残機をDecreaseStateに
				this.DecreaseLife(i);
			}	
		}
	}

	/// <summary>
	/// （生存命カウントを元に）ライフを増やす
	/// </summary>
	public void IncreaseLife(int lifeCount){
		if(lifeCount < 0){
			return;
		}
		m_LifeObjects[lifeCount].StartIncreaseLife();
	}

	/// <summary>
	/// （生存命カウントを元に）ライフを減らす
	/// </summary>
	public void DecreaseLife(int lifeCount){
		m_LifeObjects[lifeCount].StartDecreaseLife();
	}

	/// <summary>
	/// Returns the first inactive slot below the life count; otherwise the last live slot, or slot
	/// 0 when no lives remain.
	/// </summary>
	public Vector3 GetIncreaseHeartPosition(){
		int lifeCount = Singleton<GameSystem>.Instance.GetLifeCount();
		for(int i = 0; i < lifeCount; i++ ){
			if( m_LifeObjects[i].IsActive() == false ){
				return m_LifeObjects[i].transform.position;
			}
		}

		if(lifeCount == 0){
			// 0の場合は最初のをみる
			return m_LifeObjects[0].transform.position;	
		}else{
			return m_LifeObjects[lifeCount-1].transform.position;	
		}

	}

}
