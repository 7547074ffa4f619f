/*
 * Singleton pause menu for the main game scene. The Pause button toggles a background image and
 * the menu, and freezes time through SceneManager. While paused, vertical input moves a two-item
 * selection, continue or return to title, shown by a cursor and the text colours, and Attack
 * confirms it. Awake finds the menu children by path and starts unpaused.
 */
using UnityEngine;
using UnityEngine.UI;

// ‘›Õ£Ãé§–ˇ
public class PauseManager : SingletonMonoBehaviour <PauseManager>
{
	public bool IsGamePause
	{
		get;
		private set;
	}
	
	private const int SELECT_CONTINUE = 0;		//  ”Õº‘⁄ Ù–‘£∫¿≥—÷√˜
	private const int SELECT_TITLE = 1;			//  ”Õº‘⁄ Ù–‘£∫∆¬√”μ ¡µ∞

	private int m_select; 							//  ”Õº‘⁄ Ù–‘£∫—°‘Ò

	private RectTransform m_cursor;                 //  £»£– £  ”Õº‘⁄ Ù–‘£∫π˝¡¿±Í
	private Text startText;                         //  ”Õº‘⁄ Ù–‘£∫ø™ ºŒƒ◊÷£» £  ”Õº‘⁄ Ù–‘£∫Ω· ¯Œƒ◊÷
	private Text endText;							//  ”Õº‘⁄ Ù–‘£∫Ω· ¯Œƒ◊÷
	private Image BG;								//  ”Õº‘⁄ Ù–‘£∫±≥æ∞Õº∆¨
	private GameObject MenuObject;					//  ”Õº‘⁄ Ù–‘£∫≤Àµ•

	void Awake()
	{
		BG = GetComponent <Image>();
		BG.enabled = false;
		
		MenuObject = transform.FindChild("Menu").gameObject;;

		m_cursor = transform.FindChild("Menu/Cursor").gameObject.GetComponent< RectTransform >();

		startText = transform.FindChild("Menu/TextContinue").gameObject.GetComponent< Text >();
		endText = transform.FindChild("Menu/TextTitle").gameObject.GetComponent< Text >();

		m_select = SELECT_CONTINUE;

		unpause();
	}

	void Update()
	{
		// Pausing works only in SCENE_GAME_MAIN, and each toggle resets the selection to continue.
		if( Input.GetButtonDown("Pause") && 
			(SceneManager.SceneType.SCENE_GAME_MAIN == SingletonMonoBehaviour<SceneManager>.Instance.CurrectScene))
		{
			m_select = SELECT_CONTINUE;

			if( !IsGamePause )
				pause();
			else
				unpause();

		}

		// ∏˘æ›—°‘Òªÿ∏¥≤Àµ•÷–µƒ◊÷ ÂΩ´±ªµ„¡¡£®ª©«ÃæÕ“‘“Ú ¢–ı∂¯∂˘“˘œÏ¡À£©
		// æÕ®”√…Ë÷√◊÷ÃÂø’◊÷∑˚¥Æ≤Ÿªπ”⁄£¨Ω‚æ˛∑Ω∑®£∫”√”⁄œ‘ æ”Œœ∑ª≠√Ê»Áπ˚»⁄∫œ£®◊‘◊ˆ◊‘ ‹£©µƒª∞;¿≤§µ ±º‰£¨ªÚ’ﬂ∏¸ø◊¬¿£®◊‘æı¡¶) …Ë÷√”Œœ∑÷–µƒ÷‹∆⁄π◊π«∆˜

		if( IsGamePause == true )
		{
			// ««∞◊¥Ã¨
			int yAxis = ( int )Input.GetAxisRaw("Vertical");
			
			if(yAxis < 0)
			{
				m_select ++;
			}
			else if(yAxis > 0)
			{
				m_select --;
			}
			
			// The index is clamped to 0..1; pressing down while on title stays on title.
			m_select = Mathf.Clamp( m_select, SELECT_CONTINUE, SELECT_TITLE );
			
			// «∞◊¥Ã¨
			switch(m_select)
			{
				case SELECT_CONTINUE:
				{
					m_cursor.position = startText.rectTransform.position;
					
					// —’…´∑÷¿ý£¨—°‘Ò
					startText.color = Color.white;
					endText.color = Color.gray;
				}
				break;
				
				case SELECT_TITLE:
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
				case SELECT_CONTINUE:
				{
					unpause();
				}
					break;
						
				case SELECT_TITLE:
				{
					// Unpausing first sets Time.timeScale back to 1 before the title scene loads.
					unpause();
					
					SingletonMonoBehaviour<SceneManager>.Instance.ChangeScene( SceneManager.SceneType.SCENE_TITLE );
					SingletonMonoBehaviour<BGMManager>.Instance.Stop();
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

	// PauseGame
	private void pause()
	{
		BG.enabled = true;
		MenuObject.SetActive(true);

		IsGamePause = true;
		// Time.timeScale becomes 0 here; Update still runs every frame, so the menu keeps reading
		// input.
		SingletonMonoBehaviour<SceneManager>.Instance.Pause();

	}
	// UnPause Game
	private void unpause()
	{
		BG.enabled = false;
		MenuObject.SetActive(false);

		IsGamePause = false;
		SingletonMonoBehaviour<SceneManager>.Instance.UnPause();
	}

	
}
