/*
 * Title menu controller. Vertical input moves a two-entry selection between start and end, shown
 * by the cursor and text colours, and Attack either loads the main game scene or quits the
 * application. Awake finds the cursor and both texts under TitleCanvas/Title/Menu by path, so
 * those children must exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneCommon : MonoBehaviour
{
	private const int SELECT_START = 0; //  ”Õº‘⁄ Ù–‘£∫ø™ º
	private const int SELECT_END = 1;	//  ”Õº‘⁄ Ù–‘£∫Ω· Ù
	private int m_select; //  ”Õº‘⁄ Ù–‘£∫—°‘Ò
	
	private RectTransform m_cursor;                 //  £»£– £  ”Õº‘⁄ Ù–‘£∫π˝¡¿±Í
	private Text startText;                         //  ”Õº‘⁄ Ù–‘£∫ø™ ºŒƒ◊÷£» £  ”Õº‘⁄ Ù–‘£∫Ω· ¯Œƒ◊÷
	private Text endText;

	void Awake()
	{
		// ªÒ»°±ÿ–Î◊”º˛
		m_cursor = transform.FindChild("TitleCanvas/Title/Menu/Cursor").gameObject.GetComponent< RectTransform >();
		startText = transform.FindChild("TitleCanvas/Title/Menu/TextStart").gameObject.GetComponent< Text >();
		endText = transform.FindChild("TitleCanvas/Title/Menu/TextEnd").gameObject.GetComponent< Text >();

		m_select = SELECT_START;
	}

	void Update()
	{
		// ∏˘æ›—°‘Òªÿ∏¥≤Àµ•÷–µƒ◊÷ ÂΩ´±ªµ„¡¡£®ª©«ÃæÕ“‘“Ú ¢–ı∂¯∂˘“˘œÏ¡À£©
		// æÕ®”√…Ë÷√◊÷ÃÂø’◊÷∑˚¥Æ≤Ÿªπ”⁄£¨Ω‚æ˛∑Ω∑®£∫”√”⁄œ‘ æ”Œœ∑ª≠√Ê»Áπ˚»⁄∫œ£®◊‘◊ˆ◊‘ ‹£©µƒª∞;¿≤§µ ±º‰£¨ªÚ’ﬂ∏¸ø◊¬¿£®◊‘æı¡¶) …Ë÷√”Œœ∑÷–µƒ÷‹∆⁄π◊π«∆˜
		
		int yAxis = ( int )Input.GetAxisRaw("Vertical");
		
		if(yAxis < 0)
		{
			m_select ++;
		}
		else if(yAxis > 0)
		{
			m_select --;
		}

		// Clamping keeps the index in 0..1, so pressing down while on end stays on end and
		// pressing up on start stays on start.
		m_select = Mathf.Clamp( m_select, SELECT_START, SELECT_END );

		// «∞◊¥Ã¨
		switch(m_select)
		{
			case SELECT_START:
			{
				m_cursor.position = startText.rectTransform.position;

				// —’…´∑÷¿ý£¨—°‘Ò
				startText.color = Color.white;
				endText.color = Color.gray;
			}
			break;

			case SELECT_END:
			{
				m_cursor.position = endText.rectTransform.position;

				startText.color = Color.gray;
				endText.color = Color.white;
			}
			break;

			default:
			{

			}
			break;
		}

		if( Input.GetButtonDown("Attack") )
		{
			switch(m_select)
			{
			case SELECT_START:
			{
				// SceneManager unloads the title scene and loads the main scene additively.
				SingletonMonoBehaviour<SceneManager>.Instance.ChangeScene( SceneManager.SceneType.SCENE_GAME_MAIN );
			}
				break;
					
			case SELECT_END:
			{
				// ¿∏µ„Õ£÷π ±º‰
				Application.Quit();
			}
				break;
					
			default:
			{

			}
			break;
			}
			
		}
	}
}
