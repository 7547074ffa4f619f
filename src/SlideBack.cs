//----------------------------------------------
// GM51 SLIDE BACK
// スライダーバーの時間升縮処理
//----------------------------------------------
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pulls a UI Slider's value back toward zero by one unit per physics step whenever it is not held.
/// </summary>
public class SlideBack : MonoBehaviour
{
	///----------------------------------------------
	/// const params
	///----------------------------------------------
	
	///----------------------------------------------
	/// public params
	///----------------------------------------------
	
	///----------------------------------------------
	/// static params
	///----------------------------------------------

	///----------------------------------------------
	/// protected params
	///----------------------------------------------

	///----------------------------------------------
	/// private params
	///----------------------------------------------
	private Slider				m_Slider;							// スライダーバー
	private bool				IsPressed{get;set;}					// ボタン長押し中

//************************************************
// method
//************************************************

	///----------------------------------------------
	/// スタート時
	///----------------------------------------------
	void Start()
	{
		m_Slider=GetComponent<Slider>();
		IsPressed=false;
	}
	
	///----------------------------------------------
	/// 更新前
	///----------------------------------------------
	void FixedUpdate()
	{
		// Push and Pull are the only writers of IsPressed, so the value stays where it is while
		// held.
		if(!IsPressed)
		{
			// The cast truncates toward zero, so values in (-1, 1) take neither branch; 3.7
			// becomes 2.7, then 1.7, then 0.7, which the check below sets to 0 in the same step.
			if((int)m_Slider.value>0)			m_Slider.value--;
			else if((int)m_Slider.value<0)		m_Slider.value++;

			// Ends the return with the value at exactly zero.
			if(Mathf.Abs(m_Slider.value)<1)		m_Slider.value=0;
		}
	}

	///----------------------------------------------
	/// スライダーを引いている
	///----------------------------------------------
	public void Push()
	{
		IsPressed=true;
	}

	
	///----------------------------------------------
	/// スライダーを離した
	///----------------------------------------------
	public void Pull()
	{
		// Clears the held flag so the next FixedUpdate resumes moving the value.
		IsPressed=false;
	}
}
