/*
 * Shows one playing card on a mesh and fades it out. Init stores the card, loads its face texture
 * through the asset cache and makes every listed renderer fully opaque again. PlayAlphaAnim later
 * fades those renderers to zero over m_AlphaDuration. GetAlphaAniTime gives callers that duration
 * so they can wait for the fade.
 */
using UnityEngine;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

public class AKModelPokerItem : MonoBehaviour {
	/// <summary>
	/// 花色类型
	/// </summary>
	public enum EM_LogoType {
		/// <summary>
		/// The card's _color value is cast to this enum, and the member name becomes part of the
		/// texture name, so renaming a member changes which texture is loaded.
		/// </summary>
		Plumblossom = 1,
		Block = 2,
		Heart = 3,
		Spade = 4
	}

	[SerializeField]
	MeshRenderer m_MainMeshRenderer;

	/// <summary>
	/// 用于loading时隐藏的mesh
	/// </summary>
	[SerializeField]
	MeshRenderer[] m_AllMeshRenderers;

	/// <summary>
	/// 透明度动画持续时间
	/// </summary>
	[SerializeField]
	float m_AlphaDuration;

	AKPokerCard m_PokerCard;
	public AKPokerCard v_PokerCard {
		get {
			return m_PokerCard;
		}
	}

	/// <summary>
	/// 卡图资源名称格式化字符串
	/// </summary>
	const string C_LOGO_RES = "Poker_{0}_{1}";

	/// <summary>
	/// 透明度最大值
	/// </summary>
	const float C_ALPHA_MAX = 1.0f;

	/// <summary>
	/// 初始化卡牌
	/// </summary>
	/// <param name="pPokerCard"></param>
	public void Init(AKPokerCard pPokerCard) {
		m_PokerCard = pPokerCard;

		// The texture is set first, then the alpha reset undoes any fade left by an earlier
		// PlayAlphaAnim on this item.
		RefreshView();

		_resetPokerItemAlpha();
	}

	/// <summary>
	/// 重置卡牌物体状态
	/// </summary>
	void _resetPokerItemAlpha(){
		for (int i = 0; i < m_AllMeshRenderers.Length; i++) {
			MeshRenderer lMesh = m_AllMeshRenderers[i];
			if (null == lMesh) {
				continue;
			}

			Color lColor = lMesh.material.color;
			// The write is skipped when alpha is already 1, so an opaque renderer's material color
			// is left as it is.
			if (lColor.a != C_ALPHA_MAX) {
				lColor.a = C_ALPHA_MAX;
				lMesh.material.color = lColor;
			}
		}
	}

	/// <summary>
	/// 透明度动画
	/// </summary>
	/// <param name="delayTime"></param>
	public void PlayAlphaAnim(float delayTime){
		for (int i = 0; i < m_AllMeshRenderers.Length; i++) {
			// Each renderer gets its own DOTween fade of the material color's alpha to 0, and it
			// starts only after delayTime seconds.
			m_AllMeshRenderers[i].material.DOFade(0.0f,m_AlphaDuration).SetDelay(delayTime);
		}
	}

	/// <summary>
	/// 获取卡牌透明度动画时间
	/// </summary>
	/// <returns></returns>
	public float GetAlphaAniTime(){
		return m_AlphaDuration;
	}

	/// <summary>
	/// 刷新显示卡牌
	/// </summary>
	void RefreshView() {
		//花色名称
		string lType = ((EM_LogoType)v_PokerCard._color).ToString();

		//组合出相对应的资源名，并且赋值
		string lStrTextureName = string.Format(C_LOGO_RES, lType, v_PokerCard._point);
		// For example, a card with _color 3 and _point 12 gives the name Poker_Heart_12, which is
		// then loaded through AssetCacheManager's cache.
		m_MainMeshRenderer.material.mainTexture = AssetCacheManager.Instance().LoadTextureWithCache(lStrTextureName);
	}
}
