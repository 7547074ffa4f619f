//----------------------------------------------
// GM51 SPRITE COUNTER
//----------------------------------------------
using UnityEngine;
using UnityEngine.UI;

public class SpriteCounter : MonoBehaviour
{
	///----------------------------------------------
	/// enam params.
	///----------------------------------------------
	public enum SpriteType
	{
		NUM_NORMAL,
	}
    
	///----------------------------------------------
	/// const params.
	///----------------------------------------------
    private const int NUMERIC_TYPE_NUM = 10;

    /// <summary>
    /// Indexed by SpriteType; each sheet needs at least ten sprites, with index n drawn for digit
    /// n.
    /// </summary>
    private static readonly string[] NUM_SPRITE_PATH = 
    {
        "Sprites/UI/ui_num",
    };
	
	///----------------------------------------------
	/// public params
	///----------------------------------------------
	public SpriteType m_Type;

	public int m_Digit = 2;

	public float m_BlankX = 9;
	public bool m_VisibleTopZero=false;

	///----------------------------------------------
	/// static params
	///----------------------------------------------

	///----------------------------------------------
	/// private params
	///----------------------------------------------
	private Sprite[]	m_NumSprites;
	private Image[]		m_NumImages;
	private int m_count;

	private RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

    
//************************************************
// method
//************************************************

	///----------------------------------------------
	/// スタート時
	///----------------------------------------------
	private void Start()
    {
        // スプライトが登録されていないとき
        if (m_NumSprites == null)
        {
            m_NumSprites = new Sprite[NUMERIC_TYPE_NUM];

            for (int i = 0; i < NUMERIC_TYPE_NUM; i++)
            {
                // Keeps the first ten sprites that LoadAll returns for the type's path.
                m_NumSprites[i] = Resources.LoadAll<Sprite>(NUM_SPRITE_PATH[(int)m_Type])[i];
            }
        }
        m_NumImages = new Image[m_Digit];
  

		for (int i = 0; i < m_Digit; i++)
		{
			GameObject	numSpriteObj = new GameObject("NumberSprite" + i);
			m_NumImages[i] = numSpriteObj.AddComponent<Image>();
			m_NumImages[i].sprite = m_NumSprites[0];
			
			RectTransform	numRect = numSpriteObj.GetComponent<RectTransform>();
			numRect.SetParent(rectTransform);
			// Image i sits m_BlankX to the right of image i-1, so index 0 is the leftmost digit.
			numRect.localPosition = Vector2.zero + (Vector2.right*m_BlankX) * i;
			numRect.sizeDelta = m_NumSprites[i].rect.size;
			numRect.localScale = Vector2.one;

		}
    }


	/// <summary>
	/// Must run after Start, which creates m_NumImages.
	/// </summary>
	public void SetCount(int num)
	{
		// The sign is dropped, so -47 shows as 47.
		m_count = Mathf.Abs(num);

		int numValidStartDigit=1;

		int count=m_count;
		// Walks from the lowest digit; digits beyond m_Digit are dropped, so 1234 in two digits
		// shows 34.
		for(int i=0;i<m_Digit;i++)
		{
			int divide=count/NUMERIC_TYPE_NUM;

			int	nextSpriteId=count-divide*NUMERIC_TYPE_NUM;

			m_NumImages[m_Digit-1-i].sprite = m_NumSprites[nextSpriteId];

			// Keeps the highest nonzero digit as a count of visible digits; it starts at 1 so zero
			// still shows one digit. For three digits and 47, i=1 finds 4 and gives 2, so only the
			// right two images stay active.
			if(nextSpriteId>0 && i>0)	numValidStartDigit=i+1;

			count/=NUMERIC_TYPE_NUM;
		}

		for (int i = 0; i < m_Digit; i++)
		{
			// With m_VisibleTopZero every image shows, so 47 in three digits reads 047.
			if(m_VisibleTopZero)	m_NumImages[m_Digit-1-i].gameObject.SetActive(true);
			else					m_NumImages[m_Digit-1-i].gameObject.SetActive(i<numValidStartDigit);
		}
	}

	

	///----------------------------------------------
	/// 更新
	///----------------------------------------------
	void Update()
	{
		
	}
}
